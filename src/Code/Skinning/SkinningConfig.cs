/*
 * Looks up a config by exact name in an array. A null or empty array logs an error and yields
 * null, and a null name falls back to the first entry.
 */
using System.Xml.Serialization;
using UnityEngine;

public class SimpleConfig 
{
	public string Name;

	public static SimpleConfig GetConfigThatMatchesName(SimpleConfig[] configs, string configName)
	{
		if(configs == null)
		{
			Debug.LogError("config is null, something has gone horribly wrong.");
			return null;
		}

		if(configs.Length == 0)
		{
			Debug.LogError("config length is 0, something has gone horribly wrong.");
			return null;
		}

		// Only a null name takes the default; an empty string is searched for like any other name.
		if(configName == null)
		{
            Debug.LogWarning("Config name string is blank, choosing default config named: " + configs[0].Name);
			return configs[0];
		}
			
		for(int nConfig = 0; nConfig < configs.Length; nConfig++)
		{
			var config = configs[nConfig];
			if(config.Name == configName)
			{
				return config;
			}
		}

        // Reached only when no entry matches, so callers must handle a null result here too.
        Debug.LogError("Could not find a config named: " + configName + " in the config array: " + configs);

        return null;
    }
}
