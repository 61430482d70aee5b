/*
 * xUnit tests that run Decompress on a prebuilt archive and on archives built at run time with
 * System.Formats.Tar. Each test works in its own temp folder, which Dispose deletes with
 * everything in it. WriteBundle gzips whatever a tar writer produces into "Setup.gzip" in that
 * folder, and each test then passes the folder as the source.
 */
using System;
using System.Formats.Tar;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;
using CompressProject;
using Xunit;

namespace CompressProject.Tests
{
    public class GZipTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets a fresh folder.
        /// </summary>
        private readonly string dir = Directory.CreateTempSubdirectory().FullName;

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        // MyInstall: 把安装包写入安装目录，原地解压
        [Fact]
        public void DecompressUnpacksTheInstallBundle()
        {
            // The relative path is resolved against the working directory, where the archive must
            // sit.
            File.Copy("Setup.gzip", Path.Combine(dir, "Setup.gzip"));

            var result = GZip.Decompress(dir, dir, "Setup.gzip");

            string[] names = { "huadaoyibao.exe", "UnInstall.exe", "1.ico", "2.ico", "UserConfig.xml" };
            // Both sides are sorted so the check does not depend on the order of entries in the
            // archive.
            Assert.Equal(names.OrderBy(n => n), result.Files.Select(f => f.Folder).OrderBy(n => n));
            Assert.Equal(result.Files.Count(), result.FileCount);
            Assert.All(names, n => Assert.True(File.Exists(Path.Combine(dir, n))));
            // Parsing the extracted XML and finding an element in it shows that the file contents
            // came through intact.
            Assert.NotNull(XDocument.Load(Path.Combine(dir, "UserConfig.xml")).Root.Element("AutoStar"));
        }

        // Folders are made, and a file's Folder names its subfolder
        [Fact]
        public void DecompressKeepsTheFolderTree()
        {
            string source = Directory.CreateDirectory(Path.Combine(dir, "source")).FullName;
            Directory.CreateDirectory(Path.Combine(source, "empty"));
            Directory.CreateDirectory(Path.Combine(source, "sub"));
            File.WriteAllText(Path.Combine(source, "sub", "a.txt"), "abc");
            // With includeBaseDirectory false, entries are named "sub/a.txt" rather than starting
            // with "source/".
            WriteBundle(stream => TarFile.CreateFromDirectory(source, stream, false));
            // The destination does not exist yet; Decompress creates it while making the parent
            // folders of the entry.
            string dest = Path.Combine(dir, "dest");

            var result = GZip.Decompress(dir, dest, "Setup.gzip");

            // The "empty" and "sub" directory entries must not appear in Files.
            Assert.Equal("sub/a.txt", Assert.Single(result.Files).Folder);
            Assert.Equal("abc", File.ReadAllText(Path.Combine(dest, "sub", "a.txt")));
            Assert.True(Directory.Exists(Path.Combine(dest, "empty")));
        }

        // A ustar name longer than 100 bytes is split into prefix and name
        [Fact]
        public void DecompressJoinsTheUstarPrefix()
        {
            // The 165-byte path is too long for the 100-byte name field, so the ustar writer puts
            // the folder part in the prefix field.
            string name = new string('d', 80) + "/" + new string('f', 80) + ".txt";
            WriteBundle(stream =>
            {
                using (var writer = new TarWriter(stream, TarEntryFormat.Ustar))
                {
                    var entry = new UstarTarEntry(TarEntryType.RegularFile, name);
                    // 600 bytes spans two blocks, which exercises the 424-byte padding skip.
                    entry.DataStream = new MemoryStream(new byte[600]);
                    writer.WriteEntry(entry);
                }
            });

            var result = GZip.Decompress(dir, dir, "Setup.gzip");

            Assert.Equal(name, Assert.Single(result.Files).Folder);
            Assert.Equal(600, new FileInfo(Path.Combine(dir, name)).Length);
        }

        private void WriteBundle(Action<Stream> write)
        {
            using (var file = File.Create(Path.Combine(dir, "Setup.gzip")))
            using (var zip = new GZipStream(file, CompressionMode.Compress))
            {
                // Disposing the gzip stream afterwards writes its trailer before Decompress opens
                // the file.
                write(zip);
            }
        }
    }
}
