/*
 * An exception that carries a numeric code and a location string, and maps the code to a message
 * for the user. convertMessage builds an instance only to get that text.
 */
using System;

namespace engine
{
	public class LicenceViolationException : Exception
	{
		public string Location = "";
		public int Code = 0;

		internal LicenceViolationException(int code, string location) : base("A problem has been detected with the licence used by this software!")
		{
			Location = location;
			Code = code;
		}

		public string getMessage()
		{
			if(Code == 1)
			{
                return "This licence is already being used by another computer" + Location +
                    ".  Your licence does not permit concurent usage, please shut down the other instance if you would like to use the professional featureset on this computer.";
			}
			else if(Code == 2)
			{
                return "Another machine" + Location + " has tried to use the same licence as this one.  Your\nlicence does not permit concurrent use so the other instance has been terminated.";
			}
			else if(Code == 3)
			{
				return "The licencing system has been damaged, please restart ALMELIX and reinstall a valid licence.";
			}
			else
			{
				return "A licence violation has been detected - please verify that there are no other copies of ALMELIX using the same serial number!";
			}
		}


		internal static string convertMessage(int code, string location)
		{
			LicenceViolationException LVE = new LicenceViolationException(code, location);
			return LVE.getMessage();
		}
	}
}
