/*
 * Immutable pair of a configuration name and a ConfigurationTab value, checked once in the
 * constructor, with no setters afterwards.
 */
using System;

namespace IxsaRen.ExchangeRateImport.Configuration
{
	public class OpenConfig
	{
		public OpenConfig(string configurationName) : this(configurationName, ConfigurationTab.Database) { }
		public OpenConfig(string configurationName, ConfigurationTab configurationTab)
		{
			// Null, empty and whitespace-only names all throw here, so ConfigurationName is never
			// blank once an instance exists.
			if (string.IsNullOrWhiteSpace(configurationName)) { throw new ArgumentException("Missing", "configurationName"); }

			this.ConfigurationName = configurationName;
			this.ConfigurationTab = configurationTab;
		}

		public string ConfigurationName { get; }
		public ConfigurationTab ConfigurationTab { get; }
	}
}
