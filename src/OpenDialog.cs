/*
 * Wraps the standard pickers. OpenFolderDialog starts at the given path only if it exists and
 * returns null unless OK; OpenFileDialog returns FileName regardless.
 */
using System.IO;
using System.Windows.Forms;

namespace ImageProcessing_CL
{
	class OpenDialog
	{
		public OpenDialog()
		{
		}

		public string OpenFileDialog()
		{
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.ShowDialog();

			return dlg.FileName;
		}

		public string OpenFolderDialog(string selectedPath)
		{
			FolderBrowserDialog dlg = new FolderBrowserDialog();
			
			if ( Directory.Exists(selectedPath) ) dlg.SelectedPath = selectedPath;

			if( dlg.ShowDialog() == DialogResult.OK)
				return dlg.SelectedPath;
			else
				return null;
		}
	}
}
