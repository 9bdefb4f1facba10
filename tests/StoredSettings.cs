/*
 * Takes a snapshot before any test of the settings key's values with their registry kinds and of
 * the bytes of each file directly in the shared profiles folder. After the last test it puts the
 * snapshot back. The registry tree created during the tests is deleted first and then refilled
 * from the snapshot. In the profiles folder, files added by the tests are removed and the saved
 * files are rewritten.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ImageProcessing_CL.Properties;
using Microsoft.Win32;
using NUnit.Framework;

namespace ImageProcessing_CL.Tests
{
    /// <summary>
    /// The tests run through the program's own settings key and profiles folder, which are the
    /// user's: this keeps what they held before the first test and puts it back after the last.
    /// </summary>
    [SetUpFixture]
    public class StoredSettings
    {
        /// <summary>
        /// The parent key is RegistryKey without its trailing backslash, since the program appends
        /// AppName to it directly.
        /// </summary>
        private static readonly string ParentKeyName = Resources.RegistryKey.TrimEnd('\\');
        private static readonly string KeyName = Resources.RegistryKey + Resources.AppName;
        private static readonly string ProfilesFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), Resources.BasicComponent);

        private bool parentKeyExisted;
        private Dictionary<string, Tuple<object, RegistryValueKind>> values;
        private Dictionary<string, byte[]> profiles;

        [SetUp]
        public void Keep()
        {
            using (RegistryKey parent = Registry.CurrentUser.OpenSubKey(ParentKeyName))
            {
                // If the parent key was missing before the tests, PutBack deletes the whole parent
                // tree, because the tests' writes would have created it.
                parentKeyExisted = parent != null;
            }
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(KeyName))
            {
                // Each value's kind is kept so that it is written back with the same type; a DWord
                // would otherwise return as a string. A null snapshot means the key did not exist.
                values = key == null ? null : key.GetValueNames().ToDictionary(name => name, name => Tuple.Create(key.GetValue(name), key.GetValueKind(name)));
            }
            // Only files directly in the folder are kept, keyed by full path. A null snapshot
            // means the folder did not exist.
            profiles = Directory.Exists(ProfilesFolder) ? Directory.GetFiles(ProfilesFolder).ToDictionary(path => path, File.ReadAllBytes) : null;
        }

        [TearDown]
        public void PutBack()
        {
            // The false argument makes a missing key no error.
            Registry.CurrentUser.DeleteSubKeyTree(parentKeyExisted ? KeyName : ParentKeyName, false);
            if (values != null)
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KeyName))
                {
                    foreach (var value in values)
                    {
                        key.SetValue(value.Key, value.Value.Item1, value.Value.Item2);
                    }
                }
            }
            if (profiles == null)
            {
                if (Directory.Exists(ProfilesFolder))
                {
                    Directory.Delete(ProfilesFolder, true);
                }
                return;
            }
            // Files that the tests added are deleted, and the saved files are then rewritten with
            // their original bytes.
            foreach (string path in Directory.GetFiles(ProfilesFolder).Except(profiles.Keys))
            {
                File.Delete(path);
            }
            foreach (var profile in profiles)
            {
                File.WriteAllBytes(profile.Key, profile.Value);
            }
        }
    }
}
