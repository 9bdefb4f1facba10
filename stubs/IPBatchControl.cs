// Stand-in for the outside profile editor control. It lists the *.ipx profiles of its folder in a
// combo box and writes plain XML profiles; it edits no processing settings.
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace ImageProcessingLibrary
{
    public class IPBatchControl : UserControl
    {
        private readonly ComboBox comboProfiles = new ComboBox { Left = 8, Top = 8, Width = 240 };
        private readonly Label labelAbout = new Label
        {
            Left = 8, Top = 40, AutoSize = true, Visible = false,
            Text = "Profile list stand-in for the image processing library"
        };
        private string profilesFolder;

        public IPBatchControl()
        {
            Controls.Add(comboProfiles);
            Controls.Add(labelAbout);
        }

        public bool SaveProfileSuspended { get; set; }

        public string ProfilesFolder
        {
            get { return profilesFolder; }
            set
            {
                profilesFolder = value;
                comboProfiles.Items.Clear();
                if (Directory.Exists(value))
                {
                    comboProfiles.Items.AddRange(Directory.GetFiles(value, "*.ipx")
                        .Select(Path.GetFileNameWithoutExtension).OrderBy(name => name).ToArray<object>());
                }
            }
        }

        public string CurrentProfile
        {
            get { return comboProfiles.Text; }
            set { comboProfiles.Text = value; }
        }

        public void CreateDefaultProfile()
        {
            WriteProfile("default");
        }

        public void SaveCurrentProfile()
        {
            if (!SaveProfileSuspended && !string.IsNullOrWhiteSpace(CurrentProfile)
                && !File.Exists(Path.Combine(profilesFolder, CurrentProfile + ".ipx")))
            {
                WriteProfile(CurrentProfile);
            }
        }

        public void ShowAbout(bool show)
        {
            labelAbout.Visible = show;
        }

        private void WriteProfile(string name)
        {
            File.WriteAllText(Path.Combine(profilesFolder, name + ".ipx"), "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<Profile />\n");
            if (!comboProfiles.Items.Contains(name))
            {
                comboProfiles.Items.Add(name);
            }
        }
    }
}
