/*
 * Reads and writes plain text settings files in which each line holds a name, a tab and a value.
 * SettingFileReader loads every line into a list of Parameter pairs, and its GetParam overloads
 * then look a value up by name and convert it to string, int, float or DateTime. SettingFileWriter
 * collects pairs through SetParam and writes them with Save in the same tab-separated layout. File
 * and parse errors are caught, logged through LogWriter.Instance and reported as a false return.
 * Load must run before any lookup can find a value, and every Load adds to the same list.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using MelviRix.Log;

namespace MelviRix.SettingFileAcess
{
    /// <summary>Parameterの構造体</summary>
    public struct Parameter
    {
        /// <summary>名前</summary>
        public string name;

        /// <summary>値</summary>
        public string value;

        /// <summary>初期化</summary>
        /// <param name="name">名前</param>
        /// <param name="value">値</param>
        public Parameter(string name, string value)
        {
            this.name = name;
            this.value = value;
        }
    }

    /// <summary>設定ファイルを読み込む</summary>
    public class SettingFileReader
    {
        #region フィールド
        /// <summary>名前一覧</summary>
        private List<Parameter> parameters;
        #endregion

        #region コンストラクタ
        /// <summary>名前一覧を初期化する</summary>
        public SettingFileReader()
        {
            // Starting with an empty list lets GetParam and GetParamNum run before Load; they
            // simply find nothing.
            this.parameters = new List<Parameter>();
        }
        #endregion

        #region メソッド
        /// <summary>設定ファイルを読み込む(パス指定版)</summary>
        /// <param name="fullPath">ファイルフルパス"C:\hoge\fuga.txt"</param>
        /// <param name="encoding">テキストのエンコーディング指定</param>
        /// <returns>成功判定</returns>
        public bool Load(string fullPath, Encoding encoding)
        {
            bool f_success = false;
            try
            {
                // The whole file is read here first, so a bad path or a read error throws before
                // FillParameters runs, and the list stays as it was.
                string[] lines = File.ReadAllLines(fullPath, encoding);
                // Entries are appended, not replaced, so loading twice keeps the earlier entries,
                // and a name lookup then returns the older value first.
                this.FillParameters(lines);
                f_success = true;
            }
            catch (Exception e)
            {
                // 例外ログを出力する
                LogWriter.Instance.WriteToLog(e);
            }

            return f_success;
        }

        /// <summary>設定ファイルを読み込む(パス指定版)</summary>
        /// <param name="fullPath">ファイルフルパス"C:\hoge\fuga.txt"</param>
        /// <returns>成功判定</returns>
        public bool Load(string fullPath)
        {
            // Encoding.Default is UTF-8 on .NET 10 (the system ANSI code page only on .NET
            // Framework), so a file in another encoding needs Load(fullPath, encoding).
            return (this.Load(fullPath, Encoding.Default));
        }

        /// <summary>String型のパラメータをゲットする</summary>
        /// <param name="paramName">パラメータ名</param>
        /// <param name="paramValue">パラメータ値(String)</param>
        /// <returns>成功判定</returns>
        public bool GetParam(string paramName, out string paramValue)
        {
            bool f_success = false;
            // On a miss the caller gets an empty string together with false.
            paramValue = "";
            // Searches linearly in file order with a case-sensitive ordinal match, so with
            // duplicate names the first line wins.
            foreach (Parameter param in this.parameters)
            {
                if (param.name == paramName)
                {
                    paramValue = param.value;
                    f_success = true;
                    break;
                }
            }
            return f_success;
        }

        /// <summary>int型のパラメータをゲットする</summary>
        /// <param name="paramName">パラメータ名</param>
        /// <param name="paramValue">パラメータ値(int)</param>
        /// <returns>成功判定</returns>
        public bool GetParam(string paramName, out int paramValue)
        {
            string paramStr = "";
            // A missing name gives false and 0 without reaching the catch; only a failed parse is
            // logged.
            bool f_success = this.GetParam(paramName, out paramStr);
            try
            {
                // int.Parse follows the current culture; "42" gives 42, while "4.2", an empty
                // value or "3000000000" (overflow) throws and ends as 0 with false.
                if (f_success)
                    paramValue = int.Parse(paramStr);
                else
                    paramValue = 0;
            }
            catch (Exception e)
            {
                paramValue = 0;
                f_success = false;

                // 例外ログを出力する
                LogWriter.Instance.WriteToLog(e);
            }
            
            return f_success;
        }

        /// <summary>float型のパラメータをゲットする</summary>
        /// <param name="paramName">パラメータ名</param>
        /// <param name="paramValue">パラメータ値(float)</param>
        /// <returns>成功判定</returns>
        public bool GetParam(string paramName, out float paramValue)
        {
            string paramStr = "";
            bool f_success = this.GetParam(paramName, out paramStr);
            try
            {
                // float.Parse follows the current culture's number format, so the decimal
                // separator in the file must match the culture the program runs under.
                if (f_success)
                    paramValue = float.Parse(paramStr);
                else
                    paramValue = 0;
            }
            catch (Exception e)
            {
                paramValue = 0;
                f_success = false;

                // 例外ログを出力する
                LogWriter.Instance.WriteToLog(e);
            }
            return f_success;
        }

        /// <summary>DateTime型のパラメータをゲットする</summary>
        /// <param name="paramName">パラメータ名</param>
        /// <param name="paramValue">パラメータ値(DateTime)</param>
        /// <returns>成功判定</returns>
        public bool GetParam(string paramName, out DateTime paramValue)
        {
            string paramStr = "";
            bool f_success = this.GetParam(paramName, out paramStr);
            try
            {
                // DateTime.MinValue marks both a missing name and an unparsable date, and the
                // return value is the only way to tell them from a real value.
                if (f_success)
                    paramValue = DateTime.Parse(paramStr);
                else
                    paramValue = DateTime.MinValue;
            }
            catch (Exception e)
            {
                paramValue = DateTime.MinValue;
                f_success = false;

                // 例外ログを出力する
                LogWriter.Instance.WriteToLog(e);
            }
            return f_success;
        }

        /// <summary>パラメータの数を返す</summary>
        /// <returns>パラメータの数</returns>
        public int GetParamNum()
        {
            return this.parameters.Count;
        }

        /// <summary>パラメータをindexから取得する</summary>
        /// <param name="index">インデックス</param>
        /// <returns>パラメータ</returns>
        public Parameter GetParam(int index)
        {
            // Valid indexes run from 0 to GetParamNum() - 1 in file order; an index outside that
            // range throws, and it is not caught here.
            return this.parameters[index];
        }

        /// <summary>パラメータ一覧にname,valueの登録</summary>
        /// <param name="lines">テキストファイル内容一覧</param>
        private void FillParameters(string[] lines)
        {
            foreach (string line in lines)
            {
                // Only the first tab splits the line; any later tabs stay inside the value.
                int tab_index = line.IndexOf('\t');
                // Requiring tab_index > 0 skips lines with no tab and lines that start with a tab,
                // such as blank lines.
                if (tab_index > 0)
                {
                    string str_name = line.Substring(0, tab_index);
                    string str_val = line.Substring(tab_index + 1, line.Length - tab_index - 1);

                    // Trimming spaces and tabs turns "Width\t 640 " into name "Width" and value
                    // "640"; a name made only of spaces, as in " \tx", still becomes an empty
                    // name.
                    str_name = str_name.Trim(new char[]{' ', '\t'});
                    str_val = str_val.Trim(new char[]{' ', '\t'});

                    this.parameters.Add(new Parameter(str_name, str_val));
                }
            }

        }
        #endregion
    }

    /// <summary>設定ファイル(テキストファイル)を書き出す</summary>
    public class SettingFileWriter
    {
        #region フィールド
        /// <summary>書き込みパラメータ一覧</summary>
        private List<Parameter> parameters;
        #endregion

        #region コンストラクタ
        /// <summary>パラメータ名(Name)とパラメータ値(Value)の一覧を初期化する</summary>
        public SettingFileWriter()
        {
            this.parameters = new List<Parameter>();
        }
        #endregion

        #region メソッド
        /// <summary>設定ファイルを書き出す</summary>
        /// <param name="fullPath">フルパス(拡張子付き)を指定ファイル</param>
        /// <param name="encode">テキストファイルのエンコーディング</param>
        /// <returns>成功判定</returns>
        public bool Save(string fullPath, Encoding encode)
        {
            bool f_success = false;
            try
            {
                // フォルダが無い場合はまず生成
                string dir = fullPath.Substring(0, fullPath.LastIndexOf('\\'));
                // File.Exists is false for a directory path, so CreateDirectory runs every time,
                // which does nothing if the folder already exists. A path with no backslash makes
                // LastIndexOf return -1, so Substring throws and Save returns false.
                if (!File.Exists(dir))
                    Directory.CreateDirectory(dir);

                // テキスト形式に変換
                int cnt = 0;
                // Pairs are written as name, tab, value, the layout FillParameters reads back;
                // spaces at either end of a value are lost when it is read again.
                string[] strArray = new string[this.parameters.Count];
                foreach (Parameter param in this.parameters)
                {
                    strArray[cnt] = string.Format("{0}\t{1}",param.name,param.value);
                    cnt++;
                }

                // セーブ処理
                File.WriteAllLines(fullPath, strArray, encode);

                f_success = true;
            }
            catch (Exception e)
            {
                // ログ出力
                LogWriter.Instance.WriteToLog(e);
            }
            return f_success;
        }

        /// <summary>セーブするパラメータを設定する</summary>
        /// <param name="paramName">パラメータ名(パラメータのKey名)</param>
        /// <param name="paramValue">パラメータが保持する値</param>
        public void SetParam(string paramName, object paramValue)
        {
            // A null paramValue throws here, outside any catch. Numbers are formatted with the
            // current culture, which matches what the reader's Parse expects under the same
            // culture. Duplicate names are all written, and the reader returns the first one.
            this.parameters.Add(new Parameter(paramName, paramValue.ToString()));
        }
        #endregion
    }
}
