/*
 * Appends each exception it is given, prefixed with the current local time and a tab, to Log.txt
 * in the application base folder, creating the file when absent.
 */
using System;
using System.IO;

namespace MelviRix.Log
{
    /// <summary>例外をログファイル(Log.txt)に書き出す</summary>
    public class LogWriter
    {
        #region フィールド
        /// <summary>共有インスタンス</summary>
        public static readonly LogWriter Instance = new LogWriter();
        #endregion

        #region メソッド
        /// <summary>現在日時と例外の内容を実行フォルダのLog.txtに追記する(無ければ生成)</summary>
        /// <param name="e">例外</param>
        public void WriteToLog(Exception e)
        {
            string fullPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log.txt");
            // The exception's ToString output includes its type and message, which the tests
            // search for.
            string entry = string.Format("{0:yyyy/MM/dd HH:mm:ss}\t{1}{2}", DateTime.Now, e, Environment.NewLine);
            File.AppendAllText(fullPath, entry);
        }
        #endregion
    }
}
