/*
 * Keeps an in-memory on/off value for every FeatureFlag, all defaulting to false, in a static
 * dictionary shared by every FeatureFlagsImpl instance. The values are persisted as a text file of
 * "name: 0/1" lines with '#' comment lines. LoadDefaults(path) sets the file and reads it over the
 * current values, while Load resets everything to false before reading. SetFlag changes memory
 * only, and Save rewrites the whole file with the labels from FeatureFlagExtensions as comments.
 */
using Framework;
using System;
using System.Collections.Generic;
using System.IO;

namespace ZenleZa.Fram.Framework.FeatureFlags
{
    public static class FeatureFlagExtensions
    {
        public static string ConfigDescription(this FeatureFlag featureFlag)
        {
            switch (featureFlag)
            {
                case FeatureFlag.ffKSeFSrodowiskoTestowe:
                    return "Środowisko testowe KSeF";
                case FeatureFlag.ffKSeFSrodowiskoDemo:
                    return "Środowisko demo KSeF";
                case FeatureFlag.ffKSeFTokenWParametrach:
                    return "Token KSeF w parametrach";
                case FeatureFlag.ffGratRozszerzonyOkresDeklaracji:
                    return "Rozszerzony okres deklaracji skarbowych w Gratyfikancie";
                case FeatureFlag.ffTrybTestowyDokumentyPobrane:
                    return "Tryb offline w module Dokumenty Pobrane";
                case FeatureFlag.ffTrybTestowyDeklaracjeHTML:
                    return "Panel testerski w deklaracjach HTML";
                case FeatureFlag.ffKSeFKreatorParametrow:
                    return "Kreator parametrów KSeF";
                case FeatureFlag.ffOmijajPortalDokumentow:
                    return "Omijaj Portalu Dokumentów przy komunikacji z KSeF";
                case FeatureFlag.ffInsNoSecurity:
                    return "Omijaj kod zabezpieczeń/licencji na wersji deweloperskiej";
                case FeatureFlag.ffInsMonitorTesting:
                    return "Włącz testową komunikację z InsMonitorem";
                case FeatureFlag.ffEArchiwizacjaV2:
                    return "Używaj API e-Archiwizacji w wersji V2";
                case FeatureFlag.ffKSeFNiePobierajXML:
                    return "Pobieraj tylko nagłówki e-Faktur (brak XML)";
                case FeatureFlag.ffJpkBigFile:
                    return "Traktuj wszystkie pliki JPK jak bardzo duże";
                default:
                    return "<<<Brak uzupełnionego opisu flagi>>>";
            }
        }
    }

    public class FeatureFlagsImpl : IFeatureFlags, IFeatureFlagsEx
    {
        /// <summary>
        /// Static, so the path set through any instance's LoadDefaults is the one every instance
        /// reads and writes. It stays null until LoadDefaults(path) is called.
        /// </summary>
        private static string featureFlagsFile;
        private static readonly Dictionary<FeatureFlag, bool> configs;

        /// <summary>
        /// Runs once before first use, so GetConfigImpl finds a key for every enum member even
        /// before any file is read.
        /// </summary>
        static FeatureFlagsImpl()
        {
            configs = new Dictionary<FeatureFlag, bool>();
            LoadDefaults();
        }
        public bool GetConfig(FeatureFlag featureFlag)
        {
            return GetConfigImpl(featureFlag);
        }

        /// <summary>
        /// Unlike Load, this does not reset values to false first, so flags absent from the file
        /// keep their current values.
        /// </summary>
        public void LoadDefaults(string path)
        {
            featureFlagsFile = path;
            ReadFile();
        }

        public bool KSeFSrodowiskoTestowe => GetConfig(FeatureFlag.ffKSeFSrodowiskoTestowe);
        public bool KSeFSrodowiskoDemo => GetConfig(FeatureFlag.ffKSeFSrodowiskoDemo);
        public bool KSeFTokenWParametrach => GetConfig(FeatureFlag.ffKSeFTokenWParametrach);
        public bool OmijajPortalDokumentow => GetConfig(FeatureFlag.ffOmijajPortalDokumentow);

        public void Load()
        {
            LoadDefaults();
            ReadFile();
        }

        public void Save()
        {
            SaveFile();
        }

        public void SetFlag(FeatureFlag featureFlag, bool val)
        {
            configs[featureFlag] = val;
        }

        public string FeatureFlagFile()
        {
            return featureFlagsFile;
        }

        public static bool GetConfigImpl(FeatureFlag featureFlag)
        {
            // Never misses for a defined enum value, since LoadDefaults adds every member; an
            // undefined cast value throws KeyNotFoundException.
            return configs[featureFlag];
        }

        private static void LoadDefaults()
        {
            configs.Clear();
            foreach (FeatureFlag featureFlag in Enum.GetValues(typeof(FeatureFlag)))
            {
                configs.Add(featureFlag, false);
            }
        }

        /// <summary>
        /// Lines starting with '#' are skipped, and every other line must split on ':' into exactly
        /// two parts. "JpkBigFile: 1" matches ffJpkBigFile case-insensitively once the
        /// two-character prefix is cut, and sets it true. "JpkBigFile: 0" or any other integer sets
        /// false, and a non-integer value leaves the flag unchanged. An unknown name throws from
        /// ParseEnum and only that line is skipped. A missing file or null path ends the read
        /// silently, keeping what earlier lines set.
        /// </summary>
        private static void ReadFile()
        {
            try
            {
                var lines = File.ReadLines(featureFlagsFile);
              
                foreach (var line in lines)
                {
                    var data = line.Trim();
                    if (!data.StartsWith("#"))
                    {
                        var entry = data.Split(':');
                        if (entry.Length == 2)
                        {
                            try
                            {
                                var flag = ParseEnum<FeatureFlag>(entry[0], 2);
                                if (Int32.TryParse(entry[1], out var val))
                                {
                                    configs[flag] = (val == 1);
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Writes every flag, including ones never set, in the layout ReadFile accepts, so Save
        /// followed by Load restores the values. Unlike ReadFile, an IO failure or unset path is
        /// not caught here.
        /// </summary>
        private void SaveFile()
        {
            var lines = "# nazwa flagi: wartość (0-wyłączona/1-włączona)" + "\n" + "\n";
            
            foreach (FeatureFlag featureFlag in Enum.GetValues(typeof(FeatureFlag)))
            {
                var value = GetConfig(featureFlag);
                lines += "# " + featureFlag.ConfigDescription() + "\n";
                lines += featureFlag.ToString().Substring(2) + ": " + (value ? "1" : "0") + "\n" + "\n";
            }

            File.WriteAllText(featureFlagsFile, lines);
        }

        /// <summary>
        /// Strips prefixLength characters from each member name before a trimmed, lower-cased
        /// comparison, and throws when no member matches.
        /// </summary>
        private static EnumType ParseEnum<EnumType>(string stringValue, int prefixLength)
        {
            foreach (EnumType type in Enum.GetValues(typeof(EnumType)))
            {
                var enumStringValue = type.ToString().Remove(0, prefixLength).ToLower().Trim();
                if (stringValue.ToLower().Trim() == enumStringValue)
                {
                    return type;
                }
            }

            throw new Exception(stringValue + ": enum not found");
        }
    }
}
