/*
 * Packs one data file into a fresh zip archive and restores it from that archive, with each method
 * returning whether it succeeded. Compress catches file and access errors and reports them with a
 * warning box, while Uncompress lets exceptions reach its caller and warns only about an empty
 * archive file.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Windows.Forms;

namespace ZipperSpace
{
  public class Zipper
    {
        public bool FileIsNewer(string fileName)
        {
            return true;
        }

        public bool Compress(string zipFilePath, string xmlFilePath, string xmlFileName)
        {
            // Stays false unless the archive was fully written, so any caught error leads to the
            // warning below.
            bool ok = false;

            try
            {
                // The data file is opened first, so a missing or unreadable one leaves the old
                // archive in place and is reported below.
                using (File.OpenRead(xmlFilePath))
                {
                    if (File.Exists(zipFilePath))
                    {
                        File.Delete(zipFilePath);
                    }

                    using (FileStream fs = new FileStream(zipFilePath, FileMode.Create))
                    {
                        using (ZipArchive zip = new ZipArchive(fs, ZipArchiveMode.Create))
                        {
                            zip.CreateEntryFromFile(xmlFilePath, xmlFileName);      // adds file to the root
                            zip.Dispose();
                            // Set only after Dispose has written the archive's central directory,
                            // so a failure while finishing the archive still counts as failure.
                            ok = true;
                        }
                        fs.Close();
                    }
                }
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
            }

            if (!ok)
            {
                MessageBox.Show("Additive data file compression failed.", "APlus - Warning!!");
            }

            return ok;
        }

        public bool Uncompress(string zipFilePath, string xmlFileDir, string xmlFilePath)
        {
            // Only the empty-file case turns this false; a missing or unreadable archive throws
            // instead.
            bool ok = true;

            using (FileStream fs = new FileStream(zipFilePath, FileMode.Open))
            {
                // A zero-length archive file is reported to the user and answered with false
                // rather than opened.
                if (fs.Length > 0)
                {
                    using (ZipArchive zip = new ZipArchive(fs, ZipArchiveMode.Read))
                    {
                        // ExtractToDirectory throws if a file it would write already exists, so the earlier
                        // data file is removed first, once the archive has opened.
                        if (File.Exists(xmlFilePath))
                        {
                            File.Delete(xmlFilePath);
                        }

                        // Writes every entry under xmlFileDir, but only xmlFilePath was cleared
                        // beforehand, so any other entry whose file already exists there makes
                        // this throw.
                        zip.ExtractToDirectory(xmlFileDir);
                        zip.Dispose();
                    }
                }
                else
                {
                    MessageBox.Show("The operation's data archive is corrupt or empty. Please regenerate the operation.", "APlus - Warning!!");
                    ok = false;
                }
                fs.Close();
            }

            return ok;
        }
    }
}
