/*
 * Writes four typed settings to the path given as the only argument, reads that file back, prints
 * every entry by index and then reads each value back as its own type. The exit code is 2 for a
 * wrong argument count, 1 when saving or loading fails, and 0 otherwise. Failures are only
 * reported by pointing at Log.txt in the run folder, the same file the log writer appends to.
 */
using System;
using System.IO;
using System.Text;
using MelviRix.SettingFileAcess;

namespace MelviRix.SettingFileAcess.Example
{
    /// <summary>設定ファイルを書き出して読み戻す例</summary>
    public static class Program
    {
        /// <summary>引数のパスに設定を保存し、読み込んで表示する</summary>
        /// <param name="args">設定ファイルのフルパス(フォルダとファイル名の間は'\')</param>
        /// <returns>終了コード</returns>
        public static int Main(string[] args)
        {
            // Only used in messages; the library writes the details there itself.
            string log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log.txt");
            if (args.Length != 1)
            {
                Console.WriteLine("usage: dotnet run --project example -- <folder>\\<file>");
                return 2;
            }

            SettingFileWriter writer = new SettingFileWriter();
            writer.SetParam("title", "設定ファイル");
            writer.SetParam("count", 3);
            writer.SetParam("rate", 1.5f);
            writer.SetParam("updated", new DateTime(2026, 12, 13, 9, 30, 0));
            // Save reports failure by returning false, so the example checks the result instead of
            // catching exceptions.
            if (!writer.Save(args[0], Encoding.UTF8))
            {
                Console.WriteLine("Save failed; see " + log);
                return 1;
            }

            SettingFileReader reader = new SettingFileReader();
            if (!reader.Load(args[0], Encoding.UTF8))
            {
                Console.WriteLine("Load failed; see " + log);
                return 1;
            }

            for (int i = 0; i < reader.GetParamNum(); i++)
            {
                Parameter param = reader.GetParam(i);
                Console.WriteLine("{0}: {1} = {2}", i, param.name, param.value);
            }

            // The overloads pick the parse type from the out variable's type.
            reader.GetParam("title", out string title);
            reader.GetParam("count", out int count);
            reader.GetParam("rate", out float rate);
            reader.GetParam("updated", out DateTime updated);
            // The date is shown only to the minute, so its seconds are not visible here.
            Console.WriteLine("title={0} count={1} rate={2} updated={3:yyyy-MM-dd HH:mm}", title, count, rate, updated);
            return 0;
        }
    }
}
