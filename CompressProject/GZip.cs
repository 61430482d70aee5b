/*
 * Unpacks a gzip-compressed tar archive from a source folder into a destination folder and lists
 * the regular files it wrote. The stream is read as 512-byte header blocks, each followed by that
 * entry's data padded to a 512-byte boundary. Decompress drives the loop: ReadBlock fills a
 * header, ReadString pulls NUL-terminated fields out of it, and Copy or Skip consume exactly the
 * entry's bytes so the next header starts on a block boundary. Regular files are written and
 * recorded, directory entries create folders, and every other entry type is read past.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace CompressProject
{
    // 解压结果
    public class GZipResult
    {
        /// <summary>
        /// Holds only regular files, in archive order; directory and other entries are never added.
        /// </summary>
        public List<GZipFileInfo> Files { get; } = new List<GZipFileInfo>();

        public int FileCount
        {
            get { return Files.Count; }
        }
    }

    // 解压出的一个文件
    public class GZipFileInfo
    {
        // Path relative to the destination folder
        public string Folder { get; set; }
    }

    public static class GZip
    {
        // 解压 gzip 压缩的 tar 包
        public static GZipResult Decompress(string lpSourceFolder, string lpDestFolder, string zipFileName)
        {
            GZipResult result = new GZipResult();
            byte[] header = new byte[512];
            using (FileStream file = File.OpenRead(Path.Combine(lpSourceFolder, zipFileName)))
            using (GZipStream zip = new GZipStream(file, CompressionMode.Decompress))
            {
                // An all-empty header, or the end of the stream, ends the archive.
                while (ReadBlock(zip, header, 512) == 512 && Array.Exists(header, b => b != 0))
                {
                    string name = ReadString(header, 0, 100);
                    // POSIX ustar ("ustar\0", not GNU's "ustar ") keeps the front of a long name in its prefix
                    if (ReadString(header, 257, 6) == "ustar")
                    {
                        string prefix = ReadString(header, 345, 155);
                        if (prefix != "")
                            name = prefix + "/" + name;
                    }
                    // The size field is octal text, padded with zeros or spaces; the leading "0"
                    // makes an empty field parse as zero. For example, "00000001130" gives 600,
                    // and the padding skip after the data is then (512 - 88) % 512 = 424 bytes,
                    // while a size of 512 needs none.
                    long size = Convert.ToInt64("0" + ReadString(header, 124, 12).Trim(), 8);
                    char type = (char)header[156];
                    string target = Path.Combine(lpDestFolder, name);
                    // Both '0' and a NUL type byte are treated as a regular file.
                    if (type == '0' || type == '\0')
                    {
                        // Parent folders are created here because the archive need not list a
                        // directory entry before its files.
                        Directory.CreateDirectory(Path.GetDirectoryName(target));
                        using (FileStream output = File.Create(target))
                        {
                            Copy(zip, output, size);
                        }
                        result.Files.Add(new GZipFileInfo { Folder = name });
                    }
                    else
                    {
                        // Non-file entries still have their size bytes consumed, so the following
                        // header stays aligned.
                        if (type == '5')
                            Directory.CreateDirectory(target);
                        // 其他类型的条目跳过
                        Skip(zip, size);
                    }
                    // 数据按 512 字节对齐
                    Skip(zip, (512 - size % 512) % 512);
                }
            }
            return result;
        }

        // Reads until count bytes are in, or the stream ends
        private static int ReadBlock(Stream input, byte[] buffer, int count)
        {
            int total = 0;
            int read;
            // A single Read may return fewer bytes than asked, so this keeps reading until the
            // block is full or Read returns 0.
            while (total < count && (read = input.Read(buffer, total, count - total)) > 0)
                total += read;
            return total;
        }

        private static string ReadString(byte[] header, int offset, int length)
        {
            int end = Array.IndexOf(header, (byte)0, offset, length);
            // When the field has no NUL, its whole length is decoded.
            return Encoding.UTF8.GetString(header, offset, (end < 0 ? offset + length : end) - offset);
        }

        private static void Copy(Stream input, Stream output, long size)
        {
            byte[] buffer = new byte[81920];
            while (size > 0)
            {
                // The request is capped at the bytes left in the entry, so reading never runs into
                // the next header.
                int read = input.Read(buffer, 0, (int)Math.Min(buffer.Length, size));
                // Ends with an exception if the stream runs out before size bytes were read.
                if (read == 0)
                    throw new EndOfStreamException();
                output.Write(buffer, 0, read);
                size -= read;
            }
        }

        private static void Skip(Stream input, long size)
        {
            // Copying into Stream.Null reads and discards the bytes.
            Copy(input, Stream.Null, size);
        }
    }
}
