using System;
using System.Xml;
using System.Security.Cryptography;

namespace ETR
{
	public class Utilities
	{
		public Utilities()
		{
		}
		~Utilities()
		{
		}
		public virtual void Dispose()
		{
		}
		public static void WriteXMLFile(string strXMLRequest,string fileName,string strFunctionName)
		{
			XmlDocument xmldoc=new XmlDocument();

			try
			{
				if (strFunctionName.Trim() == "SerializeObject")
				{
					// For SerializeObject output, the first character is dropped before parsing.
					// Any failure, including an empty request or a null function name, is
					// swallowed so logging never breaks the caller.
					xmldoc.LoadXml(strXMLRequest.Substring(1));
				}
				else
				{
					xmldoc.LoadXml(strXMLRequest);
				}

				xmldoc.Save(GetAppPath(fileName + ".xml"));
			} 
			catch
			{
				//Dont do anything. This is only for logging
			}
		}
		public static string GetAppPath(string strPath) 
		{

			string strLocalPath = "";
			string fName;
			string[] strPathArray;
			int count;
    
			fName = strPath;

			// Drops the last path segment (the exe name), so C:\App\etr.exe with "req.xml" gives
			// C:\App\req.xml, and /app/etr.exe gives /app/req.xml where the separator is "/".
			strPathArray = System.Windows.Forms.Application.ExecutablePath.Split(new string[]{"\\", "/"}, StringSplitOptions.None); 
			for ( count = 0 ; count < strPathArray.Length - 1 ; count++ )
			{
				if (count == 0) 
					strLocalPath = strPathArray[count]; 
				else strLocalPath = strLocalPath + "\\" + strPathArray[count]; 

			} 
			strLocalPath = strLocalPath + "\\" + fName;

			return(strLocalPath.Replace('\\', System.IO.Path.DirectorySeparatorChar));
		}
	}
}
