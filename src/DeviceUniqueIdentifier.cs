/*
 * Returns a device identifier that is stored in ZPlayerPrefs on first use and read back from there
 * afterwards.
 */
using System.Linq;
using UnityEngine;

public class DeviceUniqueIdentifier
{
    private static string _id = "";

    public static string Id
    {
    	get { 
			
			return _id == "" ? SinhId() : _id;

		}
    	
    }

	private static string SinhId()
	{
		
		ZPlayerPrefs.Initialize("DEVICE_PREFS_PASSWORD_PLACEHOLDER", "DEVICE_PREFS_SALT_PLACEHOLDER");
		var unique = ZPlayerPrefs.GetString("unique");
		if(unique == "")
		{	
			unique = SystemInfo.deviceUniqueIdentifier;
			ZPlayerPrefs.SetString("unique", SystemInfo.deviceUniqueIdentifier);
			ZPlayerPrefs.Save();
			Debug.Log("Load id from system: " + unique);

		}
		else
			{
				Debug.Log("Load id from old zplayer prefs: " + unique);
			}
			
		
		// Runs after the lookup, so "unique" is read under the first Initialize arguments, and the
		// identifier then becomes the second argument for later ZPlayerPrefs use.
		ZPlayerPrefs.Initialize("PLAYER_PREFS_PASSWORD_PLACEHOLDER", unique);
		
		return unique;
	}
}
