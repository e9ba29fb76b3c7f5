/*
 * Tells whether an address falls in any start-end range listed one per line in a text asset.
 * Addresses without a dot count as a match.
 */
using UnityEngine;

public class IPChecker {
	
	public static bool IsIPOfCountry(TextAsset ipList, string ipAddress)
	{
		if(ipAddress.Contains(".") == false)
		{
			return true;	
		}
		
		int[] ipNumbers = FromStringToIpNumber(ipAddress);
		
		string[] allIpLines = ipList.text.Split(new string[]{"\r\n","\n"},System.StringSplitOptions.None);
		
		foreach(string ipLine in allIpLines)
		{
			// Lines without both a start and an end are skipped.
			string[] ipNums = ipLine.Split("-".ToCharArray(),System.StringSplitOptions.RemoveEmptyEntries);
			if(ipNums.Length < 2)
			{
				continue;
			}
			if(IsIPInRange(ipNums[0],ipNums[1],ipNumbers))
			{
				return true;
			}
		}
		
		return false;
	}

	static bool IsIPInRange(string startIPString, string endIPString, int[] ipNumbers)
	{
		int[] startIp = FromStringToIpNumber(startIPString);
		int[] endIp = FromStringToIpNumber(endIPString);
		
		int vsStart = 0;
		int vsEnd = 0;
		for(int count=0;count<ipNumbers.Length;count++)
		{
			if(vsStart == 0)
			{
				vsStart = ipNumbers[count].CompareTo(startIp[count]);
			}
			if(vsEnd == 0)
			{
				vsEnd = ipNumbers[count].CompareTo(endIp[count]);
			}
		}
		return vsStart >= 0 && vsEnd <= 0;
	}
	
	static int[] FromStringToIpNumber(string ipAddress)
	{
		string[] ipStrings = ipAddress.Split(".".ToCharArray(),System.StringSplitOptions.RemoveEmptyEntries);
		int[] temp = new int[ipStrings.Length];
		for(int count=0;count<temp.Length;count++)
		{
			temp[count] = int.Parse(ipStrings[count]);
		}
		return temp;
	}
	
}
