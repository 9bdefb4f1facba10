/*
 * Keeps per-user settings for the form in the registry: the last profile and language index
 * through RegistryHandler, the errors folder under a current-user key, and the window position.
 * The constructor selects the start tab, points the batch control at the profiles folder (creating
 * a default profile when default.ipx is missing), and fills both grids from the XML parameters. On
 * close, the OnFormClosing override saves the profile and language, then calls base.OnFormClosing,
 * which raises FormClosing. Form1_FormClosing therefore runs afterwards and saves the window
 * position and the errors folder.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using ImageProcessingLibrary;
using Microsoft.Win32;

namespace ImageProcessing_CL
{
	public partial class MainForm : Form
	{
		private string _Profile;

		public string Profile
		{
			get
			{
				// Every read goes back to the registry and overwrites the field, falling back to
				// "default" when nothing is stored.
				_Profile = RegistryHandler.GetValue("last-profile", "default");
				return _Profile;
			}

			set
			{
				_Profile = value;
				// A blank name changes the field but not the registry, so the next read returns
				// the previously stored name.
				if ( !string.IsNullOrWhiteSpace(_Profile) ) RegistryHandler.SetValue("last-profile", value);
			}
		}

		private int _StartTab;

		private int StartTab
		{
			get => _StartTab;

			set
			{
				// Only values above TabCount fall back to 0. With three tabs, 4 becomes 0, but 3
				// and negative values are kept and make SelectTab throw in the constructor.
				if ( tabControl_CL.TabCount < value )
				{
					_StartTab = 0;
				}
				else
				{
					_StartTab = value;
				}
			}
		}

		// --------------------------------------------------------------
		// Schnittstelle Benutzer-(verzeichnis)
		private string _ErrorsFolder;

		public string ErrorsFolder
		{
			get
			{
				using ( RegistryKey rkey = Registry.CurrentUser.CreateSubKey(Properties.Resources.RegistryKey + AppName) )
				{
					// CreateSubKey opens the key or creates it. When no value is stored, the
					// default is CommonApplicationData\BasicComponent\AppName\Error.
					_ErrorsFolder = rkey.GetValue("ErrorsFolder", Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), Properties.Resources.BasicComponent, AppName, "Error")).ToString();
				}

				// A stored empty or whitespace value also falls back to the same default path.
				if ( string.IsNullOrWhiteSpace(_ErrorsFolder) ) _ErrorsFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), Properties.Resources.BasicComponent, AppName, "Error");

				return _ErrorsFolder;
			}

			set
			{
				_ErrorsFolder = value;

				using ( RegistryKey rkey = Registry.CurrentUser.CreateSubKey(Properties.Resources.RegistryKey + AppName) )
				{
					rkey.SetValue("ErrorsFolder", value);
				}
			}
		}

		// --------------------------------------------------------------

		private string Language()
		{
			// Only the two-letter prefix counts: "de-AT" gives "DE", and "fr-FR" or "en-US" gives
			// "EN".
			if ( CultureInfo.CurrentUICulture.Name.Substring(0, 2).ToLower() == "de" )
				return "DE";

			return "EN";
		}

		private readonly string AppName = Properties.Resources.AppName;

		BindingSource BindingSourceParameters = new BindingSource();
		private readonly DataTable dtParameters = new DataTable("dtParameters");

		BindingSource BindingSourceSamples = new BindingSource();
		private readonly DataTable dtSamples = new DataTable("dtSamples");

		public MainForm(int IndexTab)
		{
			InitializeComponent();

			// The index is written back as a string at closing, so Convert.ToInt32 parses it; it
			// defaults to 0.
			cmbLanguage.SelectedIndex = Convert.ToInt32(RegistryHandler.GetValue("language", 0));

			// Assigning through StartTab first clamps oversized indexes to 0 before SelectTab uses
			// them.
			StartTab = IndexTab;
			
			// das Tab kann von einer fremden Anwendung vorgegeben werden.
			try
			{ tabControl_CL.SelectTab(StartTab); }
			catch { } // wenn das IndexTab ungültig ist, kommt es hier zu einem Fehler

			var xPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), Properties.Resources.BasicComponent);

			if ( !string.IsNullOrWhiteSpace(xPath) )
			{
				ipBatchControl1.ProfilesFolder = xPath;

				// Profiles live directly in the BasicComponent folder, one level above the default
				// errors folder.
				if ( !File.Exists(Path.Combine(xPath, "default.ipx")) )
				{
					// muss noch erstellt werden
					ipBatchControl1.CreateDefaultProfile();
				}
			}
			
			// Fensterinhalt
			label_Version.Text = "v " + MyVersion();

			dtParameters.Columns.Add("Parameter", typeof(string));
			dtParameters.Columns.Add("Description", typeof(string));

			dtSamples.Columns.Add("Sample", typeof(string));

			GetParametersFromXml();

			// Benutzerdefiniertes Errors-Verzeichnis
			txtErrorsFolder.Text = ErrorsFolder;
		}

		private bool ProfileIsExist(string name)
		{
			foreach ( string profile in Program.GetProfiles() )
			{
				if ( profile == name ) return true;
			}
			return false;
		}

		private void Form1_Load(object sender, EventArgs e)
		{
			// Uses the same registry key path as ErrorsFolder.
			WindowsPosition.LoadPosition(Properties.Resources.RegistryKey + AppName, "", this);
			
			labelAppName.Text = Properties.Resources.AppName;

			try
			{
				// The library is initialised only when CheckInfo returns true; any exception is
				// swallowed and loading continues.
				if(SysInfo.CheckInfo("4IP"))
					VSImageProcessing.Init("4IP", 0);
			}
			catch
			{ }
			
			if ( !string.IsNullOrWhiteSpace(Profile) )
				ipBatchControl1.CurrentProfile = Profile;

			// besser als Event!
			ipBatchControl1.ShowAbout(false);
		}

		private void GetParametersFromXml()
		{
			// options as XML file

			XML xmlParameters = new XML();
			xmlParameters.Language = this.Language();
			// Language is assigned before ReadXml. Each sample becomes a one-cell row of
			// dgvSamples, and each dictionary entry becomes a Parameter/Description row.
			xmlParameters.ReadXml(string.Empty);

			foreach ( string sample in xmlParameters.Samples )
			{
				dgvSamples.Rows.Add(sample);
			}

			foreach ( var parameter in xmlParameters.DictParameters )
			{
				dgvParameters.Rows.Add(parameter.Key, parameter.Value);
			}
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			// The profile is saved before its name is read back, so the stored name matches the
			// saved file.
			ipBatchControl1.SaveCurrentProfile();

			this.Profile = ipBatchControl1.CurrentProfile;
			RegistryHandler.SetValue("language", cmbLanguage.SelectedIndex.ToString());

			base.OnFormClosing(e);
		}

		private void button_Activate_Click(object sender, EventArgs e)
		{
			try
			{
				// LicMan.exe is looked up beside the executing assembly's file; any start failure
				// is ignored.
				Process.Start(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "LicMan.exe"));
			}
			catch { }
		}

		// laufende Exe-BuildVersion
		private static string MyVersion()
		{
			try
			{
				return Assembly.GetEntryAssembly().GetName().Version.ToString(3);
			}
			catch { return "1.0.0"; }
		}

		private void Form1_FormClosing(object sender, FormClosingEventArgs e)
		{
			WindowsPosition.SavePosition(Properties.Resources.RegistryKey + AppName, "", this);

			// The text is stored even when empty; an empty value reads back as the default path.
			ErrorsFolder = txtErrorsFolder.Text;
		}

		private void dataGridViewParameters_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
		{
		}

		private void dataGridViewParameters_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
		{
			((TextBox)e.Control).ReadOnly = true;
		}

		private void dataGridViewSamples_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
		{
			((TextBox)e.Control).ReadOnly = true;
		}

		private void dgvParameters_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
		{
		}

		/// <summary>
		/// Cells can enter edit mode, but their text box is read-only, so the grids can be selected
		/// and copied from but not changed.
		/// </summary>
		private void dgvParameters_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
		{
			((TextBox)e.Control).ReadOnly = true;
		}

		private void dgvSamples_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
		{
			((TextBox)e.Control).ReadOnly = true;
		}

		private void linkLabel_www_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			try
			{
				var link = linkLabel_www.Text;
				if ( link != null )
				{
					// Only text starting with "http" or "www" is passed to the shell; anything
					// else is ignored, as are start failures.
					if ( link.StartsWith("http") || link.StartsWith("www") )
						Process.Start(link);
				}
			}
			catch { }
		}

		private void linkLabel_Mail_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			try
			{
				Process.Start("mailto:support@vendor.example");
			}
			catch { }
		}

		private void btnSetErrorsFolder_Click(object sender, EventArgs e)
		{
			OpenDialog dialog = new OpenDialog();
			// The browser starts from the stored registry folder, not the text box. Cancelling
			// returns null and leaves the text box unchanged.
			var result = dialog.OpenFolderDialog(ErrorsFolder);

			if ( result != null ) txtErrorsFolder.Text = result;
		}

		private void btnOpenErrFolder_Click(object sender, EventArgs e)
		{
			var result = txtErrorsFolder.Text;
			// An empty entry and a missing folder both show the FolderNotExist warning; an
			// existing folder is opened through the shell.
			if ( !string.IsNullOrEmpty(result) )
			{
				if ( Directory.Exists(result) )
				{
					try
					{
						Process.Start(result);
					}
					catch { }
				}
				else
				{
					MessageBox.Show(this, Properties.Resources.FolderNotExist, AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
					return;
				}
			}
			else
			{
				MessageBox.Show(this, Properties.Resources.FolderNotExist, AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
			}
		}

		private void chkShowDetails_CheckedChanged(object sender, EventArgs e)
		{
		}

		private void chkShowSpaceUsage_CheckedChanged(object sender, EventArgs e)
		{
		}
	}
}
