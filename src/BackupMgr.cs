/*
 * Copies a source file byte for byte into a backup beside it, named by GetBackupName; setting
 * SourceFile and calling Backup both recompute that name, and Backup returns false without writing
 * when the source is absent.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace RenreTor
{
	public class BackupMgr
	{
		private String srcFile = "", bkFile = "";

		public String SourceFile
		{
			get
			{
				return srcFile;
			}
			set
			{
				srcFile = value;

				bkFile = GetBackupName();
			}
		}

		public bool Backup()
		{
			bkFile = GetBackupName();

			if (File.Exists(srcFile) == false)
			{
				return false;
			}

			// The using blocks close both files also when the copy throws.
			using (FileStream fsSrc = new FileStream(srcFile, FileMode.Open, FileAccess.Read))
			using (FileStream fsDest = new FileStream(bkFile, FileMode.Create, FileAccess.Write))
			{
				BinaryReader br = new BinaryReader(fsSrc);
				BinaryWriter bw = new BinaryWriter(fsDest);

				fsSrc.Position = 0;
				fsDest.Position = 0;

				fsSrc.Seek(0, SeekOrigin.End);
				long end = fsSrc.Position;
				fsSrc.Position = 0;

				byte[] arrBytesRead = br.ReadBytes((int)end);

				bw.Write(arrBytesRead);

				fsSrc.Close();
				fsDest.Close();
			}

			return true;
		}


		private String GetBackupName()
		{
			// Drops the last four characters and appends ".rbc.bak": "plan.xyz" becomes
			// "plan.rbc.bak", while a name under five characters, such as "ab", is kept whole,
			// giving "ab.rbc.bak".
			bkFile = ((srcFile.Length >= 5) ? srcFile.Substring(0, srcFile.Length - 4) : srcFile) + ".rbc.bak";
			return bkFile;
		}
	}
}
