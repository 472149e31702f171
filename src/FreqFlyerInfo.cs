/*
 * Holds two strings, FreqFlyerAirdesg and FreqflyerNum, as plain get/set properties with no
 * checks; the finalizer and Dispose do nothing.
 */
using System.Security.Cryptography;

namespace ETR
{
	public class FreqFlyerInfo
	{
	
		private string _FreqFlyerAirdesg ;
		private string _FreqflyerNum ;
		
		public FreqFlyerInfo()
		{
		}
		~FreqFlyerInfo()
		{
		}
		public virtual void Dispose()
		{
		}

        /// <summary>
        /// Both properties return null until set, since the backing fields start unassigned.
        /// </summary>
        public string FreqFlyerAirdesg
        { 
            get { return _FreqFlyerAirdesg; }
            set { _FreqFlyerAirdesg = value; } 

        }
        public string FreqflyerNum
        {
            get { return _FreqflyerNum; }
            set { _FreqflyerNum = value; }

        }

    }
}
