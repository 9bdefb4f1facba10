/*
 * ProcessID hands out increasing integers: each read of Id returns the current value and then
 * advances it. ErrorRecord holds one error entry and joins its fields into a single line separated
 * by semicolons.
 */
namespace ImageProcessing_CL
{
	public static class ProcessID
	{
		private static int _Id = 1;

		public static int Id
		{
			get
			{
				int id = _Id;
				_Id++;
				return id;
			}
			set
			{
				_Id = value;
			}
		}
	}

	public class ErrorRecord
	{
		public int TypeMessage { get; set; }
		public string DateTime { get; set; }
		public string ErrorKeyword { get; set; }
		public string ShortText { get; set; }
		public string InFilePath { get; set; }
		public int Id { get; set; }
		public string Profile { get; set; }
		public string ErrorMessage { get; set; }
		public string Action { get; set; }
		public string EndFolderPath { get; set; }

		public string FullDescription
		{
			get
			{
				string s = ";";

				// Every field ends with a semicolon, so the column count stays fixed. An Id of 5
				// gives "#5;", while an Id of 0 or less leaves an empty slot ";".
				return "[" + DateTime + "]" + s +
						(Id > 0 ? "#" + Id : "") + s +
						ErrorKeyword + s +
						ShortText + s +
						ErrorMessage + s +
						Action + s +
						InFilePath + s +
						EndFolderPath + s +
						Profile + s;
			}
		}
	}
}
