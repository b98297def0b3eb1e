/*
 * Exercises the settings reader and writer against real files in a temporary folder that is
 * created in the constructor and deleted in Dispose. Each test writes tab-separated lines, loads
 * them, and checks lookups, typed parsing, order, round trips and failure logging. The logging
 * test reads the Log.txt shared under the base directory, so it checks only text appended after a
 * recorded length.
 */
using System;
using System.IO;
using System.Text;
using MelviRix.SettingFileAcess;
using Xunit;

namespace MelviRix.SettingFileAcess.Tests
{
    /// <summary>設定ファイルの読み書きとログ出力のテスト(Log.txtを共有するため1クラスで順に実行)</summary>
    public class SettingFileTests : IDisposable
    {
        /// <summary>テストごとの一時フォルダ</summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        /// <summary>
        /// xUnit constructs a new instance for each test, so every test gets its own random folder.
        /// </summary>
        public SettingFileTests()
        {
            Directory.CreateDirectory(this.folder);
        }

        public void Dispose()
        {
            // The recursive delete also removes subfolders such as out.
            Directory.Delete(this.folder, true);
        }

        /// <summary>一時フォルダにUTF-8の設定ファイルを書く</summary>
        private string WriteFile(string name, params string[] lines)
        {
            string path = Path.Combine(this.folder, name);
            // File.WriteAllLines writes UTF-8 without a BOM, which the default-encoding test
            // depends on.
            File.WriteAllLines(path, lines);
            return path;
        }

        [Fact]
        public void LoadReadsNameValueLinesWithDefaultEncoding()
        {
            var reader = new SettingFileReader();
            // No encoding argument, so this checks Load's default.
            Assert.True(reader.Load(this.WriteFile("a.txt", "name\tvalue", "count\t3")));
            Assert.True(reader.GetParam("count", out string count));
            Assert.Equal("3", count);
        }

        [Fact]
        public void LoadTrimsSkipsSplitsOnFirstTabAndAppends()
        {
            var reader = new SettingFileReader();
            // Expected result: " a \t 1 \t" gives a=1 after trimming, "no tab" and "\tleading" add
            // nothing, and "b\tx\ty" splits only at the first tab, giving b="x\ty".
            reader.Load(this.WriteFile("a.txt", " a \t 1 \t", "no tab", "\tleading", "b\tx\ty"), Encoding.UTF8);
            // A second Load appends rather than replaces: a duplicate a and then c give four
            // entries, c is at index 3, and lookup of a still returns the first value, 1.
            reader.Load(this.WriteFile("b.txt", "a\t2", "c\t3"), Encoding.UTF8);

            Assert.Equal(4, reader.GetParamNum());
            reader.GetParam("a", out string a);
            reader.GetParam("b", out string b);
            Assert.Equal("1", a);
            Assert.Equal("x\ty", b);
            Assert.Equal("c", reader.GetParam(3).name);
            // Name lookup is case-sensitive.
            Assert.False(reader.GetParam("A", out string _));
        }

        [Fact]
        public void GetParamParsesTypedValues()
        {
            var when = new DateTime(2026, 12, 13, 10, 30, 0);
            var reader = new SettingFileReader();
            // The values are formatted with the current culture, so the parse check holds only
            // when parsing uses the same culture.
            reader.Load(this.WriteFile("a.txt", "i\t-42", "f\t" + 1.5f, "d\t" + when), Encoding.UTF8);

            Assert.True(reader.GetParam("i", out int i));
            Assert.True(reader.GetParam("f", out float f));
            Assert.True(reader.GetParam("d", out DateTime d));
            Assert.Equal((-42, 1.5f, when), (i, f, d));
        }

        [Fact]
        public void GetParamOfMissingOrUnparsableValueGivesFalseAndDefault()
        {
            var reader = new SettingFileReader();
            reader.Load(this.WriteFile("a.txt", "bad\tabc"), Encoding.UTF8);

            // A missing name and unparsable text must both give false with 0, 0f and
            // DateTime.MinValue.
            foreach (string name in new[] { "missing", "bad" })
            {
                Assert.False(reader.GetParam(name, out int i));
                Assert.False(reader.GetParam(name, out float f));
                Assert.False(reader.GetParam(name, out DateTime d));
                Assert.Equal((0, 0f, DateTime.MinValue), (i, f, d));
            }
            Assert.False(reader.GetParam("missing", out string s));
            // A missing string value comes back as empty, not null.
            Assert.Equal("", s);
        }

        [Fact]
        public void GetParamByIndexListsEntriesInFileOrder()
        {
            var reader = new SettingFileReader();
            reader.Load(this.WriteFile("a.txt", "z\t1", "y\t2"), Encoding.UTF8);

            Assert.Equal(2, reader.GetParamNum());
            // Relies on Parameter comparing equal by name and value.
            Assert.Equal(new Parameter("z", "1"), reader.GetParam(0));
            Assert.Equal(new Parameter("y", "2"), reader.GetParam(1));
        }

        [Fact]
        public void SaveWritesEntriesThatLoadReadsBack()
        {
            // The last backslash splits folder from file name, so Save must create folder/out
            // before writing.
            string path = this.folder + "/out\\settings.txt";
            var writer = new SettingFileWriter();
            writer.SetParam("title", "設定ファイル");
            writer.SetParam("count", 7);
            // UTF-16 must be passed to Load as well for the Japanese text to round-trip.
            Assert.True(writer.Save(path, Encoding.Unicode));

            var reader = new SettingFileReader();
            Assert.True(reader.Load(path, Encoding.Unicode));
            Assert.Equal(new Parameter("title", "設定ファイル"), reader.GetParam(0));
            Assert.True(reader.GetParam("count", out int count));
            Assert.Equal(7, count);
            Assert.True(Directory.Exists(this.folder + "/out"));
        }

        [Fact]
        public void FailuresGiveFalseKeepTheListAndAreLogged()
        {
            string log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log.txt");
            string missing = Path.Combine(this.folder, "missing.txt");
            var reader = new SettingFileReader();
            reader.Load(this.WriteFile("a.txt", "a\t1"), Encoding.UTF8);

            // A failed Load must keep the entries already loaded and log text containing the
            // missing path.
            Assert.False(reader.Load(missing));
            Assert.Equal(1, reader.GetParamNum());
            Assert.Contains(missing, File.ReadAllText(log));

            // Searching only the text after this length avoids matching entries from earlier runs.
            long before = new FileInfo(log).Length;
            // A path without a backslash makes Save fail and log an ArgumentOutOfRangeException.
            Assert.False(new SettingFileWriter().Save(Path.Combine(this.folder, "nobackslash.txt"), Encoding.UTF8));
            Assert.Contains("ArgumentOutOfRangeException", File.ReadAllText(log).Substring((int)before));
        }
    }
}
