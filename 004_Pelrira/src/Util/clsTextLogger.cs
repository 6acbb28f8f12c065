/*
 * Appends one comma-separated line per call to a log file, serializing calls through a shared
 * lock. Both public overloads funnel into _WriteTextJobLog, which picks the path, renames the file
 * once it passes 1,000,000 bytes, appends a UTF-16 line, then adjusts the file's security,
 * reporting only success or failure.
 */
using System;
using System.IO;
using System.Text;

namespace Pelrira.Util {
	using Milazo.Lambda;

	/// <summary>
	/// テキストログを書き込む機能を提供します。
	/// </summary>
	internal class clsTextLogger{
		private static object myLogFileUsed_ = new object();
		
		/// <summary>
		/// 指定したログファイルにテキストログを書き込みます。
		/// </summary>
		/// <param name="ログファイル名">ログファイル名</param>
		/// <param name="発信元">呼出し元のクラス名とメソッド名</param>
		/// <param name="ログメッセージ">ログメッセージ</param>
		/// <returns></returns>
		internal static bool xWriteTextLog(string ログファイル名, string 発信元, string ログメッセージ) {
			// Both overloads lock the same static object, so rotation and append of one entry
			// finish before another thread starts.
			lock (myLogFileUsed_) {
				return _WriteTextJobLog(ログファイル名, 発信元, ログメッセージ);
			}
		}

		/// <summary>
		/// 既定のログファイルにテキストログを書き込みます。
		/// </summary>
		/// <param name="発信元">呼出し元のクラス名とメソッド名</param>
		/// <param name="ログメッセージ">ログメッセージ</param>
		/// <returns></returns>
		internal static bool xWriteTextLog(string 発信元, string ログメッセージ) {
			lock (myLogFileUsed_) {
				return _WriteTextJobLog("", 発信元, ログメッセージ);
			}
		}

		private void _Initialize() {

		}

		/// <summary>
		/// ジョブのテキストログを出力します。
		/// </summary>
		/// <param name="ログファイル名">ログファイル名</param>
		/// <param name="発信元">呼出し元のクラス名とメソッド名</param>
		/// <param name="ログメッセージ">ログメッセージ</param>
		/// <returns></returns>
		private static bool _WriteTextJobLog(string ログファイル名, string 発信元, string ログメッセージ) {
			bool xret = true;
			clsRet ret = new clsRet();
			string dataPath;
			string データフォルダ = "";
			var logDateTime = DateTime.Now;
			try {
				// An empty name selects the default folder and Lambda.log; a null name throws here
				// and the outer catch returns false.
				if (ログファイル名.Length > 0) {
					dataPath = Path.GetFullPath(ログファイル名);
					データフォルダ = Path.GetDirectoryName(dataPath);
					if (!Directory.Exists(データフォルダ)) {
						Directory.CreateDirectory(データフォルダ);
					}
				}
				else {
					データフォルダ = clsSystemInfo.xLogDirectory;
					if (!Directory.Exists(データフォルダ)) {
						データフォルダ = System.Reflection.Assembly.GetAssembly(typeof(clsTextLogger)).CodeBase;
						if (Environment.OSVersion.Platform.ToString().ToLower().StartsWith("win")) {
							データフォルダ = Path.GetDirectoryName(データフォルダ.Substring(8));
						} else {
							データフォルダ = Path.GetDirectoryName(new Uri(データフォルダ).LocalPath);
						}
					}

					dataPath = Path.GetFullPath(Path.Combine(データフォルダ, "Lambda.log"));
				}
				try {
					FileInfo fi;
					fi = new FileInfo(dataPath);
					// When the file does not exist yet, Length throws and the empty catch skips
					// rotation so the first entry is still written.
					if (fi.Length > (1000000)) {
						var folder = Path.GetDirectoryName(dataPath);
						var fileName = Path.GetFileNameWithoutExtension(dataPath) + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".log";
						fileName = Path.Combine(folder, fileName);
						System.IO.File.Move(dataPath, fileName);
					}
				} catch {
					//無視する
				}
				using (var writer = new StreamWriter(dataPath, true, Encoding.Unicode)) {
					var builder = new StringBuilder();
					builder.Append(logDateTime.ToString("yyyy/MM/dd HH:mm:ss fff") + ",");
					builder.Append(Environment.UserName + ",");
					builder.Append(Environment.MachineName + ",");
					builder.Append(ログメッセージ + ",");
					builder.Append(発信元);

					// Removing newlines keeps each entry on one line: timestamp, user, machine,
					// message, source.
					writer.WriteLine(builder.ToString().Replace(Environment.NewLine, null));
				}
				clsACL ca;
				ca = null;
				try {
					ca = new clsACL();
					ret = ca.xChengeFileSecurity(dataPath);
				} catch (Exception e) {
					// A security change failure is only recorded in ret and does not change the
					// returned value.
					ret.xSetError(e.Message + Environment.NewLine + e.StackTrace);
					//エラー無視（ログファイル出力失敗の場合、システムが正常に稼動しなくなる可能性あり）
				}
			} catch {
				xret = false;
			}

			return xret;
		}
	}

}
