/*
 * Tests for reading the BasicFileInfo stream of a model, from an .rvt compound file or from a
 * server model's Data folder, and for the code built on it: picking the newest stream files,
 * sizing a server model, listing project files with their last saver, and comparing build strings.
 * Each test builds its files in the temp folder that the constructor creates and Dispose deletes.
 * xUnit makes a new instance for every test, so no two tests share a folder. BasicFileInfoStream
 * writes the binary layout, MakeRvt wraps it in a compound file, and MakeModelDataFolder lays out
 * a versioned Data folder around it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Clarity.IProjectMonitor;
using Clarity.ModelStorage;
using Clarity.OleFile;
using Clarity.VersionManager;
using RVTReader.RVT;
using Telsavia.Tasks;
using Telsavia.Tasks.RVT;
using Xunit;

namespace Clarity.Tests.SmallParts
{
    public class RVTReaderTests : IDisposable
    {
        private const string Build = "Autodesk Revit 2024 (Build: 20230308_1635(x64))";
        /// <summary>
        /// The "N" format gives 32 hex digits with no hyphens, so each instance's folder name is
        /// unique.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "rvtreader-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// One reader serves every call in a test. Its format version matches the one passed to
        /// ModelDataVersionManager and GetRevitServerModelSize below.
        /// </summary>
        private readonly ModelBasicFileInfoStream _reader = new ModelBasicFileInfoStream(DataFormatVersion.HaveProjectInformationStream);

        public RVTReaderTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            // The delete is recursive, so .rvt files, stream files and whole model folders all go
            // with it.
            Directory.Delete(_dir, true);
        }

        private static void WriteString(BinaryWriter w, string s)
        {
            // The Int32 prefix counts characters, not bytes: "alice" is written as 5 followed by
            // 10 bytes of UTF-16LE.
            w.Write(s.Length);
            w.Write(Encoding.Unicode.GetBytes(s));
        }

        /// <summary>
        /// A BasicFileInfo stream in the reader's layout: version 13 carries every field, version 9
        /// has no year string before the build.
        /// </summary>
        private static byte[] BasicFileInfoStream(int version, string user, string build = Build)
        {
            var m = new MemoryStream();
            var w = new BinaryWriter(m);
            w.Write(version);
            w.Write(true);
            w.Write((byte)WorksharingState.WS_Local);
            WriteString(w, user);
            WriteString(w, @"\\srv\central\Tower.rvt");
            // Only streams of version 13 and later carry the year string; the version 9 test
            // expects the year to be taken from the build.
            if (version >= 13)
            {
                WriteString(w, "2024");
            }
            WriteString(w, build);
            WriteString(w, @"C:\local\Tower_" + user + ".rvt");
            w.Write(3);
            w.Write(false);
            // This GUID is read back as the central identity in the first test.
            WriteString(w, "11111111-2222-3333-4444-555555555555");
            WriteString(w, "ENU");
            w.Write(true);
            w.Write(7);
            WriteString(w, "66666666-7777-8888-9999-000000000000");
            WriteString(w, "aaaaaaaa-bbbb-cccc-dddd-eeeeeeeeeeee");
            // The final Int32 is read back as UniqueDocumentVersionSequence. It is 4 bytes after a
            // 76-byte GUID string (4-byte count plus 36 characters times 2).
            w.Write(42);
            return m.ToArray();
        }

        /// <summary>
        /// An .rvt (OLE compound file) with a BasicFileInfo stream, written through OleRootStorage.
        /// </summary>
        private string MakeRvt(string relativePath, byte[] stream)
        {
            string rvt = Path.Combine(_dir, relativePath);
            string streamFile = Path.Combine(_dir, Guid.NewGuid().ToString("N"));
            // ImportStream takes a file path, so the bytes go through a file with a random name
            // that matches no model file.
            File.WriteAllBytes(streamFile, stream);
            var storage = new OleRootStorage();
            Assert.True(storage.Create(rvt));
            storage.ImportStream("BasicFileInfo", streamFile);
            // The storage is closed before the path is handed to the reader.
            storage.Close(true);
            return rvt;
        }

        private string MakeModelDataFolder(string model)
        {
            // The model folder is itself named like an .rvt file, with the streams in its Data
            // subfolder.
            string data = Path.Combine(model, "Data");
            Directory.CreateDirectory(data);
            // Ten stream files of 100 bytes each at version 1; the size test counts them as 10 *
            // 100.
            foreach (string name in new[] { "global", "history", "elemtable", "partitiontable", "incrementtable", "formats", "contents", "contentdocuments", "transmissiondata", "projectinformation" })
            {
                File.WriteAllBytes(Path.Combine(data, name + ".1.dat"), new byte[100]);
            }
            File.WriteAllBytes(Path.Combine(data, "basicfileinfo.1.dat"), BasicFileInfoStream(13, "old"));
            // Version 2 ("bob") is the newest BasicFileInfo, so it is what the readers return;
            // version 1 ("old") counts as support data.
            File.WriteAllBytes(Path.Combine(data, "basicfileinfo.2.dat"), BasicFileInfoStream(13, "bob"));
            // Element files for element 0: the tests expect 0_10 (1000 bytes) as the latest and
            // 0_12 (500 bytes) as support.
            File.WriteAllBytes(Path.Combine(data, "0_10.rws"), new byte[1000]);
            File.WriteAllBytes(Path.Combine(data, "0_12.rws"), new byte[500]);
            return data;
        }

        [Fact]
        public void ReadFromRVTFile_ReadsTheBasicFileInfoStream()
        {
            string rvt = MakeRvt("Tower.rvt", BasicFileInfoStream(13, "alice"));

            BasicFileInfo info = _reader.ReadFromRVTFile(rvt);

            Assert.Equal("alice", info.Username);
            Assert.Equal(@"\\srv\central\Tower.rvt", info.CentralPath);
            Assert.Equal(Build, info.BuildVersion);
            Assert.Equal("2024", info.RevitVersion);
            Assert.Equal(WorksharingState.WS_Local, info.WorksharingState);
            Assert.Equal(new Guid("11111111-2222-3333-4444-555555555555"), info.CentralIdentity.IdentityGUID.GUID);
            Assert.Equal(new Guid("aaaaaaaa-bbbb-cccc-dddd-eeeeeeeeeeee"), info.UniqueDocumentVersionGUID.GUID);
            Assert.Equal(42, info.UniqueDocumentVersionSequence);
            Assert.True(info.AllLocalChangesSavedToCentral);
        }

        [Fact]
        public void ReadFromRVTFile_OlderStreamTakesTheYearFromTheBuild()
        {
            // A version 9 stream has no year string, so "2019" can only come from this build text.
            string rvt = MakeRvt("Old.rvt", BasicFileInfoStream(9, "alice", "Autodesk Revit 2019 (Build: 20180806_1515(x64))"));

            BasicFileInfo info = _reader.ReadFromRVTFile(rvt);

            Assert.Equal("2019", info.RevitVersion);
            Assert.Equal(42, info.UniqueDocumentVersionSequence);
        }

        [Fact]
        public void ReadFromRVTFile_RejectsFilesItCannotRead()
        {
            string text = Path.Combine(_dir, "Broken.rvt");
            File.WriteAllText(text, "this is not a compound file");
            byte[] cut = BasicFileInfoStream(13, "alice");
            // Cutting 20 bytes removes the final Int32 and the last 8 characters of the GUID
            // string before it, so parsing runs out of data.
            Array.Resize(ref cut, cut.Length - 20);
            string truncated = MakeRvt("Truncated.rvt", cut);

            Assert.Null(_reader.ReadFromRVTFile(text));
            Assert.Null(_reader.ReadFromRVTFile(truncated));
            // A missing file also gives null rather than an exception.
            Assert.Null(_reader.ReadFromRVTFile(Path.Combine(_dir, "Missing.rvt")));
        }

        [Fact]
        public void ReadFromModelDataFolder_ReadsTheNewestStreamFile()
        {
            string data = MakeModelDataFolder(Path.Combine(_dir, "Tower.rvt"));

            BasicFileInfo info = _reader.ReadFromModelDataFolder(data);

            Assert.Equal("bob", info.Username);
            Assert.Equal(Build, info.BuildVersion);
        }

        [Fact]
        public void ReadFromModelDataFolder_ReadsAStreamFileThatTheServerHoldsOpen()
        {
            string data = MakeModelDataFolder(Path.Combine(_dir, "Tower.rvt"));

            // A handle held open with write access and FileShare.ReadWrite, so the read succeeds
            // only if the reader opens the file with a share mode that allows it.
            using (new FileStream(Path.Combine(data, "basicfileinfo.2.dat"), FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite))
            {
                Assert.Equal("bob", _reader.ReadFromModelDataFolder(data).Username);
            }
        }

        [Fact]
        public void GetLatestStreamFiles_PicksNewestAndFailsOnAMissingStream()
        {
            string data = MakeModelDataFolder(Path.Combine(_dir, "Tower.rvt"));
            IDictionary<string, string> streams = new Dictionary<string, string>();
            IDictionary<int, string> elements = new Dictionary<int, string>();

            // The dictionaries are filled through the ref arguments, keyed by stream name and by
            // element number.
            Assert.True(new ModelDataVersionManager(data, DataFormatVersion.HaveProjectInformationStream).GetLatestStreamFiles(ref streams, ref elements));
            Assert.Equal("basicfileinfo.2.dat", Path.GetFileName(streams["basicfileinfo"]));
            Assert.Equal("0_10.rws", Path.GetFileName(elements[0]));

            File.Delete(Path.Combine(data, "global.1.dat"));
            // A missing required stream throws FileNotFoundException instead of returning false.
            Assert.Throws<FileNotFoundException>(() => new ModelDataVersionManager(data, DataFormatVersion.HaveProjectInformationStream).GetLatestStreamFiles(ref streams, ref elements));
        }

        [Fact]
        public void GetRevitServerModelSize_SplitsModelFromSupportFiles()
        {
            string model = Path.Combine(_dir, "Tower.rvt");
            string data = MakeModelDataFolder(model);
            Directory.CreateDirectory(Path.Combine(model, "Permissions"));
            File.WriteAllBytes(Path.Combine(model, "Permissions", "UserTable.db3"), new byte[2000]);
            File.WriteAllBytes(Path.Combine(model, "history.log"), new byte[3000]);
            // 1000 for the ten streams, the newest basicfileinfo, 1000 for 0_10.rws and 2000 for
            // the Permissions database. In the other total, history.log at the model root counts
            // as support with the older stream files.
            long latest = 10 * 100 + new FileInfo(Path.Combine(data, "basicfileinfo.2.dat")).Length + 1000 + 2000;
            long older = new FileInfo(Path.Combine(data, "basicfileinfo.1.dat")).Length + 500 + 3000;

            Assert.True(RevitServerStorageInfo.GetRevitServerModelSize(DataFormatVersion.HaveProjectInformationStream, model, out long size, out long support));
            Assert.Equal(latest, size);
            Assert.Equal(older, support);
            // The temp folder has no Data subfolder, so the call fails and reports a size of -1.
            Assert.False(RevitServerStorageInfo.GetRevitServerModelSize(DataFormatVersion.HaveProjectInformationStream, _dir, out size, out support));
            Assert.Equal(-1, size);
        }

        [Fact]
        public void FileDetailsHelper_ListsModelsAndFindsTheLastSaver()
        {
            // WorkingDirectory ends in a separator; the expected ProjectPath is "Tower".
            string project = Path.Combine(_dir, "proj") + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(Path.Combine(project, "Tower_backup"));
            string rvt = MakeRvt(Path.Combine("proj", "Tower.rvt"), BasicFileInfoStream(13, "alice"));
            // The numbered backup copy and the .rfa file, which the Filter rejects, are both
            // expected to be left out of the list.
            File.WriteAllText(Path.Combine(project, "Tower.0001.rvt"), "backup");
            File.WriteAllText(Path.Combine(project, "Notes.rfa"), "family");
            // Two sessions, each opened by ">Session" with a user line and closed by "<STC". The
            // later one (dave) wins over alice, the user in the stream header.
            File.WriteAllText(Path.Combine(project, "Tower_backup", "Tower.slog"),
                "1A2B3C4D 2026-12-01 10:00:00.000 >Session\n user=\"carol\"\n1A2B3C4D 2026-12-01 10:05:00.000 <STC\n" +
                "5E6F7A8B 2026-12-01 11:00:00.000 >Session\n user=\"dave\"\n5E6F7A8B 2026-12-01 11:30:00.000 <STC\n");
            var projectData = new ProjectData { ProjectName = "Tower", WorkingDirectory = project, Filter = path => !path.EndsWith(".rfa") };
            var helper = new FileDetailsHelper();

            IList<RevitFile> files = helper.GetFileList(projectData, Directory.GetFiles(project));
            FileDetails details = helper.getFileDetails(files[0]);

            Assert.Equal(new[] { "Tower.rvt" }, new List<RevitFile>(files).ConvertAll(f => f.RelativePath));
            Assert.Equal("dave", details.LastModifiedBy);
            Assert.Equal(Build, details.RevitBuild);
            Assert.Equal("2024", details.RevitVersion);
            Assert.Equal(new FileInfo(rvt).Length, details.Size);
            // With no earlier details given, the version number starts at 1.
            Assert.Equal(1, details.VersionNumber);
            Assert.Equal("Tower", details.ProjectPath);
        }

        [Fact]
        public void FileDetailsHelper_ReadsALogLineWrittenInTwoParts()
        {
            string project = Path.Combine(_dir, "proj") + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(Path.Combine(project, "Tower_backup"));
            var file = new RevitFile { FullPath = MakeRvt(Path.Combine("proj", "Tower.rvt"), BasicFileInfoStream(13, "alice")), RelativePath = "Tower.rvt" };
            string slog = Path.Combine(project, "Tower_backup", "Tower.slog");
            // The second session's closing marker is cut to "<S", so only carol's session counts
            // until "TC\n" is appended.
            File.WriteAllText(slog, "1A2B3C4D 2026-12-01 10:00:00.000 >Session\n user=\"carol\"\n1A2B3C4D 2026-12-01 10:05:00.000 <STC\n" +
                "5E6F7A8B 2026-12-01 11:00:00.000 >Session\n user=\"dave\"\n5E6F7A8B 2026-12-01 11:30:00.000 <S");
            var helper = new FileDetailsHelper();

            Assert.Equal("carol", helper.getFileDetails(file).LastModifiedBy);
            File.AppendAllText(slog, "TC\n");
            Assert.Equal("dave", helper.getFileDetails(file).LastModifiedBy);
        }

        [Fact]
        public void FileDetailsHelper_WithoutSlogTakesTheUserFromTheHeader()
        {
            string rvt = MakeRvt("Solo.rvt", BasicFileInfoStream(13, "alice"));
            var helper = new FileDetailsHelper();

            // There is no slog for Solo.rvt, so the header user is used, and the version goes up
            // by one from the details passed in (4 to 5).
            FileDetails details = helper.getFileDetails(new RevitFile { FullPath = rvt, RelativePath = "Solo.rvt" }, new FileDetails { VersionNumber = 4 });

            Assert.Equal("alice", details.LastModifiedBy);
            Assert.Equal(5, details.VersionNumber);
        }

        [Fact]
        public void BuildComparison_OrdersYearsDatesAndEquivalentBuilds()
        {
            // The 2023 build is older than the 2024 one; the next line has the same year with a
            // later date, which counts as later.
            Assert.Equal(RevitFile.BuildComparisonEnum.Older, RevitFile.CompareBuilds("Autodesk Revit 2023 (Build: 20220315_1500(x64))", Build));
            Assert.Equal(RevitFile.BuildComparisonEnum.Later, RevitFile.CompareBuilds("Autodesk Revit 2024 (Build: 20230901_1635(x64))", Build));
            // Two 2015 builds two days apart count as equal.
            Assert.Equal(RevitFile.BuildComparisonEnum.Equal, RevitFile.CompareBuilds("Autodesk Revit 2015 (Build: 20140903_1530(x64))", "Autodesk Revit 2015 (Build: 20140905_0730(x64))"));
            Assert.True(BasicFileInfo.IsBuildTheSame("Autodesk Revit 2012 (Build: 20111022_1830)", "Autodesk Revit 2012 (Build: 20111022_1830)"));
            Assert.False(BasicFileInfo.IsBuildTheSame("Autodesk Revit 2012 (Build: 20111022_1830)", "Autodesk Revit 2013 (Build: 20120221_2030)"));
        }
    }
}
