/*
 * Tests a Zipper round trip and two failure paths. For the failures, a WinForms timer closes every
 * open form while the call runs and reads each one's private msgbox_text field, so the test can
 * check the warning text.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using ZipperSpace;

public class ZipperTests
{
    [Fact]
    public void CompressThenUncompressRestoresTheFileOverAnOlderOne()
    {
        string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        string xml = Path.Combine(dir, "data.xml"), zip = Path.Combine(dir, "data.zip");
        File.WriteAllText(xml, "<data>new</data>");
        var zipper = new Zipper();

        Assert.True(zipper.Compress(zip, xml, "data.xml"));
        using (ZipArchive archive = ZipFile.OpenRead(zip))
            Assert.Equal("data.xml", archive.Entries.Single().FullName);

        // Different content makes Uncompress replace an existing file rather than only create one.
        File.WriteAllText(xml, "<data>older and different</data>");
        Assert.True(zipper.Uncompress(zip, dir, xml));
        Assert.Equal("<data>new</data>", File.ReadAllText(xml));
    }

    [Fact]
    public void UncompressOfAnEmptyArchiveWarnsAndReturnsFalse()
    {
        // GetTempFileName creates a zero-byte file, which serves as the empty archive.
        string zip = Path.GetTempFileName();
        Assert.Contains("data archive is corrupt or empty", WarningShownWhileFalseIsReturned(() => new Zipper().Uncompress(zip, Path.GetTempPath(), zip + ".xml")));
    }

    [Fact]
    public void CompressOfAMissingDataFileWarnsReturnsFalseAndKeepsTheOldArchive()
    {
        string zip = Path.GetTempFileName();
        File.WriteAllText(zip, "old archive");

        Assert.Contains("compression failed", WarningShownWhileFalseIsReturned(() => new Zipper().Compress(zip, zip + ".missing.xml", "data.xml")));
        Assert.Equal("old archive", File.ReadAllText(zip));
    }

    static string WarningShownWhileFalseIsReturned(Func<bool> call)
    {
        string shown = null;
        // Tick is raised through the message loop, so it can fire while a form shown during call()
        // pumps messages.
        var timer = new Timer { Interval = 200 };
        timer.Tick += (sender, e) =>
        {
            // ToList copies the collection first because closing a form removes it from OpenForms
            // during the loop.
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
            {
                // A form without the field yields null, and the last form seen wins.
                shown = (string)form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(form);
                form.Close();
            }
        };
        timer.Start();

        Assert.False(call());
        timer.Stop();
        // This stays null if no form was open on any tick before call() returned.
        return shown;
    }
}
