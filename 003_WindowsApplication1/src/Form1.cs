/*
 * Registers or unregisters two file associations under HKEY_LOCAL_MACHINE\Software\Classes, one
 * for each check box. The register handler first checks that each selected executable sits in this
 * program's own folder. It then writes a class key with a shell\open\command and a DefaultIcon,
 * and points the extension at that class. The unregister handler deletes the class tree and the
 * extension key for each ticked entry, showing a message for each key it cannot delete. Both
 * handlers read the check boxes at click time.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using System.IO;
using Microsoft.Win32;

namespace WindowsApplication1
{
	/// <summary>
	/// Form1 の概要の説明です。
	/// </summary>
	public class Form1 : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button2;
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// chkD selects index 0 (designer, .prepd) and chkE selects index 1 (preview, .prepe) in
		/// both click loops.
		/// </summary>
		private System.Windows.Forms.CheckBox chkD;
		private System.Windows.Forms.CheckBox chkE;

		public Form1()
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();
		}

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows フォーム デザイナで生成されたコード
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.button1 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this.chkD = new System.Windows.Forms.CheckBox();
			this.chkE = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(32, 112);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(360, 56);
			this.button1.TabIndex = 0;
			this.button1.Text = "Reports.net  アプリケーション をマシンに登録　＆　関連付ける";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// button2
			// 
			this.button2.Location = new System.Drawing.Point(32, 192);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(360, 56);
			this.button2.TabIndex = 1;
			this.button2.Text = "Reports.net アプリケーションをマシンから消去　＆　関連付け解除";
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// chkD
			// 
			this.chkD.Checked = true;
			this.chkD.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkD.Location = new System.Drawing.Point(72, 24);
			this.chkD.Name = "chkD";
			this.chkD.Size = new System.Drawing.Size(256, 32);
			this.chkD.TabIndex = 2;
			this.chkD.Text = "Reports.net デザイナー  ⇔ 拡張子 [.prepd]";
			// 
			// chkE
			// 
			this.chkE.Checked = true;
			this.chkE.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkE.Location = new System.Drawing.Point(72, 64);
			this.chkE.Name = "chkE";
			this.chkE.Size = new System.Drawing.Size(256, 32);
			this.chkE.TabIndex = 3;
			this.chkE.Text = "Reports.net プレビュー  ⇔ 拡張子 [.prepe]";
			// 
			// Form1
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(424, 274);
			this.Controls.Add(this.chkE);
			this.Controls.Add(this.chkD);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.button1);
			this.Name = "Form1";
			this.Text = "Reports.net アプリケーションに関連付ける / 解除";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// アプリケーションのメイン エントリ ポイントです。
		/// </summary>
		[STAThread]
		static void Main() 
		{
			Application.Run(new Form1());
		}

		private void button1_Click(object sender, System.EventArgs e)
		{
			// Folder of the running assembly's first module; both executables are looked for here,
			// and their full paths go into the command and icon values.
			string path =	System.IO.Path.GetDirectoryName(
				System.Reflection.Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName
				);

			// With neither box ticked, nothing is written and no completion message appears.
			if ( !chkD.Checked && !chkE.Checked )
				return;

			string ext, command, key, desc, typeName, exepath;
			string op = "open";
			int idx = 0;

			// Pass 0 handles the designer and pass 1 the previewer; unticked passes are skipped.
			for ( int i = 0; i < 2; ++i )
			{
				if ( !chkD.Checked && i == 0 ) // Design
					continue;

				if ( !chkE.Checked && i == 1 ) // Preview
					continue;

				if ( i == 0 ) // Design
				{
					// A missing executable returns at once, so anything written in an earlier pass
					// stays in the registry and the completion message is not shown.
					if ( !System.IO.File.Exists( path + "\\Pelrira.Reports.Design.exe" ) )
					{
						MessageBox.Show( "Reports.net デザイナー(Pelrira.Reports.Design.exe) が"
							+ Environment.NewLine
							+ "このプログラムの実行フォルダにありません。" );
						return;
					}
					key = @"SOFTWARE\Classes\Reports.net.Design";
					ext = ".prepd";
					// With path C:\App this gives "C:\App\Pelrira.Reports.Design.exe" %1; the
					// quotes keep a path containing spaces as one token, and %1 receives the
					// opened file's path.
					command = "\"" + path + "\\Pelrira.Reports.Design.exe\" %1";
					desc = "Reports.net.Design";
					typeName = "Reports.net デザインファイル";
					exepath = path + "\\Pelrira.Reports.Design.exe";
				}
				else // Preview
				{
					if ( !System.IO.File.Exists( path + "\\Pelrira.Reports.Preview.exe" ) )
					{
						MessageBox.Show( "Reports.net プレビューア(Pelrira.Reports.Preview.exe) が"
							+ Environment.NewLine
							+ "このプログラムの実行フォルダにありません。" );
						return;
					}
					key = @"SOFTWARE\Classes\Reports.net.Preview";
					ext = ".prepe";
					command = "\"" + path + "\\Pelrira.Reports.Preview.exe\" %1";
					desc = "Reports.net.Preview";
					typeName = "Reports.net 印刷ファイル";
					exepath = path + "\\Pelrira.Reports.Preview.exe";
				}

				//アプリケーションを開く方法の登録
				Registry.LocalMachine.CreateSubKey(key);
				// key and "Software\\Classes\\" + desc name the same key, because registry names
				// are case-insensitive, so the command value is written there a second time below.
				Registry.LocalMachine.CreateSubKey(key+"\\shell");
				Registry.LocalMachine.CreateSubKey(key+"\\shell\\open");
				RegistryKey regkey = Registry.LocalMachine.CreateSubKey(key+"\\shell\\open\\command");
				regkey.SetValue("",command);
				regkey.Close();
                
				//ファイル拡張子の登録
				RegistryKey r2;
				// The extension key's default value names the class key, which is where the shell
				// looks up the open command and icon.
				r2 = Registry.LocalMachine.CreateSubKey("Software\\Classes\\" + ext);
				r2.SetValue("", desc);
				r2.Close();

				r2 = Registry.LocalMachine.CreateSubKey("Software\\Classes\\" + desc);
				// The class key's default value is the type name shown for files with this
				// extension.
				r2.SetValue("", typeName);
				r2.CreateSubKey("shell\\"+op);
				r2 = r2.CreateSubKey("shell\\open\\command");
				r2.SetValue("",command);
				r2.Close();

				RegistryKey r3 =
					Registry.LocalMachine.CreateSubKey("Software\\Classes\\" + desc + "\\DefaultIcon");
				// The "exe,0" form selects the first icon resource in the executable.
				r3.SetValue("", exepath + "," + idx.ToString());
				r3.Close();
			}
			MessageBox.Show("関連付けが完了しました。");
		}

		private void button2_Click(object sender, System.EventArgs e)
		{
			string ext;
			bool Error = false;

			// Runs even when neither box is ticked; in that case only the completion message is
			// shown.
			for (int i = 0; i < 2; ++i)
			{
				string key;

				if (!chkD.Checked && i == 0) // Design
					continue;
				
				if (!chkE.Checked && i == 1) // Preview
					continue;

				if ( i == 0 ) // Design
				{
					key = @"SOFTWARE\Classes\Reports.net.Design";
					ext = ".prepd";
				}
				else
				{
					key = @"SOFTWARE\Classes\Reports.net.Preview";
					ext = ".prepe";
				}


				// アプリケーションを開く方法を消去する
				try
				{
					// DeleteSubKeyTree throws when the key is absent; the catch shows a message
					// and sets Error, and execution continues to the extension key and the next
					// pass.
					Registry.LocalMachine.DeleteSubKeyTree(key);
				}
				catch
				{
					if ( i == 0 ) // Design
					{
					MessageBox.Show(
						Environment.NewLine
						+ "Reports.net デザイナー(Pelrira.Reports.Design.exe) が"
						+ Environment.NewLine
						+ "アプリケーションとして登録されていません。");
                        Error = true;
					}
					else
					{
						MessageBox.Show(
							Environment.NewLine
							+ "Reports.net プレビューア(Pelrira.Reports.Preview.exe) が"
							+ Environment.NewLine
							+ "アプリケーションとして登録されていません。");
                        Error = true;
					}
				}
				//ファイル拡張子を消去する
				try
				{
					Registry.LocalMachine.DeleteSubKeyTree("Software\\Classes\\" + ext);
				}
				catch
				{
					if ( i == 0 ) // Design
					{
						MessageBox.Show(
							Environment.NewLine
							+ "Reports.net デザイナー(Pelrira.Reports.Design.exe) の"
							+ Environment.NewLine
							+ "拡張子(.prepd)が登録されていません。");
                        Error = true;
					}
					else
					{
						MessageBox.Show(
							Environment.NewLine
							+ "Reports.net プレビューア(Pelrira.Reports.Preview.exe) の"
							+ Environment.NewLine
							+ "拡張子(.prepe)が登録されていません。");
                        Error = true;
					}
				}
			}
			// Shown only when every deletion that was attempted succeeded.
			if (!Error)
				MessageBox.Show("関連付けの解除が完了しました。");
		}
	}
}
