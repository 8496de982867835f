/*
 * Runs one Zipper compress or uncompress from command-line paths and prints its boolean result;
 * any first argument except "compress" uncompresses.
 */
using System;
using System.IO;
using ZipperSpace;

class Program
{
    // compress ZIP XML | uncompress ZIP XML
    static void Main(string[] args)
    {
        var zipper = new Zipper();
        string zip = args[1], xml = Path.GetFullPath(args[2]);
        Console.WriteLine(args[0] == "compress"
            ? zipper.Compress(zip, xml, Path.GetFileName(xml))
            : zipper.Uncompress(zip, Path.GetDirectoryName(xml), xml));
    }
}
