using System;
using System.Security.Cryptography;


namespace ETR
{
	public class ExceptionHandler
	{
		public ExceptionHandler()
		{
		}
		~ExceptionHandler()
		{
		}
		public virtual void Dispose()
		{
		}

		/// <summary>
		/// This static method is used to handle the Exception
		/// </summary>
		/// <param name="objExp">Exception object</param>
		/// <param name="strSourceClass">Name of the class where this method is called from</param> 
		/// <param name="strSourceMethod">Name of the method where this method is called from</param> 
		/// <param name="blnLog">Not used</param> 
		/// <param name="blnSeverity">Not used; the application always exits</param> 
		/// <param name="strETRMessage">ETR Message</param> 
		public static void HandleException(Exception objExp, string strSourceClass,string strSourceMethod,bool blnLog, bool blnSeverity,string strETRMessage ) 
		{
			// A null message also takes this branch. objExp is read only when the message is
			// empty, so it must be non-null then.
			if (strETRMessage != "") // Use the ETR Message
				System.Windows.Forms.MessageBox.Show(strETRMessage, "ETR Scripts" );
			else // Use the Exception Message
				System.Windows.Forms.MessageBox.Show("An exception occurred while processing the script. " + "\n Class Name: " + strSourceClass + "\n Function: " + strSourceMethod + "\n Error message: " + objExp.Message, "ETR Scripts" );

			// The message box is modal, so the user always sees the message before the application
			// is asked to exit, whatever blnSeverity says.
			System.Windows.Forms.Application.Exit();

		}


	}
}
