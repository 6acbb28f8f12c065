/*
 * Shows a license key dialog that checks a typed key and, if it passes, stores it as hex text in
 * an ini file before closing. The caller sets licenseKey before showing the form. On load, a
 * non-empty key is shown read-only with an already-registered message. Otherwise OK passes the
 * text to BUCode, which checks the key's fixed markers, its date and its two-character checksum.
 * On success PutIni writes the key and licenseKey is set, so the caller can read it after the
 * dialog closes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Text;

namespace Pelrira.Reports.Design
{
	/// <summary>
	/// License の概要の説明です。
	/// </summary>
	public class License : System.Windows.Forms.Form
	{
		[DllImport("kernel32", EntryPoint="WritePrivateProfileString")]
		static extern int WritePrivateProfileString
			( string lpApplicationName, string lpEntryName, string lpEntryString, string lpFileName );
		[DllImport("shell32.dll", EntryPoint="ShellExecute")]
		static extern int ShellExecute
			( int hwnd, string lpOperation, string lpFile, string lpParameters, string lpDirectory, int nShowCmd );
		/// <summary>
		/// Input and output for the caller: it is read in License_Load and assigned only after a
		/// successful registration in cmdOK_Click.
		/// </summary>
		internal string licenseKey="";


		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtCD;
		private System.Windows.Forms.Label lblMsg;
		private System.Windows.Forms.Button cmdJumpPage;
		private System.Windows.Forms.Button cmdOK;
		private System.Windows.Forms.Button cmdCancel;
		private System.Windows.Forms.PictureBox pictureBox1;
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components = null;

		public License()
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();
		}

		/// <summary>
		/// 使用中のリソースをすべてクリーンアップします。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing ){
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows フォーム デザイナで生成されたコード
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。この部分だけは変更する
		/// ことはできません。
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(License));
			this.label1 = new System.Windows.Forms.Label();
			this.txtCD = new System.Windows.Forms.TextBox();
			this.lblMsg = new System.Windows.Forms.Label();
			this.cmdJumpPage = new System.Windows.Forms.Button();
			this.cmdOK = new System.Windows.Forms.Button();
			this.cmdCancel = new System.Windows.Forms.Button();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("MS UI Gothic", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(456, 32);
			this.label1.TabIndex = 0;
			this.label1.Text = "ライセンスキー";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// txtCD
			// 
			this.txtCD.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.txtCD.Location = new System.Drawing.Point(8, 40);
			this.txtCD.Name = "txtCD";
			this.txtCD.Size = new System.Drawing.Size(440, 19);
			this.txtCD.TabIndex = 1;
			this.txtCD.Text = "";
			// 
			// lblMsg
			// 
			this.lblMsg.Font = new System.Drawing.Font("ＭＳ 明朝", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.lblMsg.Location = new System.Drawing.Point(34, 72);
			this.lblMsg.Name = "lblMsg";
			this.lblMsg.Size = new System.Drawing.Size(392, 56);
			this.lblMsg.TabIndex = 2;
			this.lblMsg.Click += new System.EventHandler(this.lblMsg_Click);
			// 
			// cmdJumpPage
			// 
			this.cmdJumpPage.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.cmdJumpPage.ForeColor = System.Drawing.SystemColors.HotTrack;
			this.cmdJumpPage.Location = new System.Drawing.Point(26, 138);
			this.cmdJumpPage.Name = "cmdJumpPage";
			this.cmdJumpPage.Size = new System.Drawing.Size(400, 32);
			this.cmdJumpPage.TabIndex = 3;
			this.cmdJumpPage.Text = "Reports.net 購入ページへ";
			this.cmdJumpPage.Click += new System.EventHandler(this.cmdJumpPage_Click);
			// 
			// cmdOK
			// 
			this.cmdOK.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.cmdOK.Location = new System.Drawing.Point(88, 192);
			this.cmdOK.Name = "cmdOK";
			this.cmdOK.Size = new System.Drawing.Size(128, 32);
			this.cmdOK.TabIndex = 4;
			this.cmdOK.Text = "OK (&O)";
			this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
			// 
			// cmdCancel
			// 
			this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cmdCancel.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.cmdCancel.Location = new System.Drawing.Point(224, 192);
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.Size = new System.Drawing.Size(128, 32);
			this.cmdCancel.TabIndex = 5;
			this.cmdCancel.Text = "キャンセル (&C)";
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = ((System.Drawing.Bitmap)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(408, 182);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(48, 48);
			this.pictureBox1.TabIndex = 6;
			this.pictureBox1.TabStop = false;
			// 
			// License
			// 
			this.AcceptButton = this.cmdOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.CancelButton = this.cmdCancel;
			this.ClientSize = new System.Drawing.Size(456, 229);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.pictureBox1,
																		  this.cmdCancel,
																		  this.cmdOK,
																		  this.cmdJumpPage,
																		  this.lblMsg,
																		  this.txtCD,
																		  this.label1});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "License";
			this.Text = "ライセンスキー入力・確認";
			this.Load += new System.EventHandler(this.License_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void lblMsg_Click(object sender, System.EventArgs e)
		{
		
		}
		private bool BUCode(string UCode)
		{
			int nStart, nCumFnd, nFndDo, i; //nStart:開始位置・cumFnd:まで・fndDo:まで
			byte[] bs;
			string bufp, bufs, pass, hensu, gCode, pai;
			bool rtn = false;

			nStart = 0;
			gCode = "";
			try {
				// Substring throws if the key is shorter than 11 characters, and the outer catch
				// then returns false, so short keys fail here.
				if (!(UCode.Substring(nStart, 11) == "WATAKUSHIWA")){
					return rtn;
				}
				gCode = gCode + "WATAKUSHIWA";
				nStart = nStart + 11;

				//「@」を探す
				nCumFnd = UCode.IndexOf("@", nStart);
				
				if (nCumFnd == -1){
					return rtn;
				}

				//「DEGOZAIMASU」を探す
				nFndDo = UCode.IndexOf("DEGOZAIMASU", nStart);
				
				if (nFndDo == -1){
					return rtn;
				}

				// The '@' must appear before the closing marker; the text between the markers, '@'
				// included, goes into the checksum.
				if (nCumFnd > nFndDo){return rtn;}
				gCode = gCode + UCode.Substring(nStart, nFndDo - nStart);
				gCode = gCode + "DEGOZAIMASU";
				nStart = nFndDo + "DEGOZAIMASU".Length;

				// Three fixed-width fields follow the closing marker: 4, 2 and 2 characters,
				// joined with '/' for date parsing.
				bufp = UCode.Substring(nStart, 4);
				nStart = nStart + 4;
				bufs = UCode.Substring(nStart, 2);
				nStart = nStart + 2;
				hensu = UCode.Substring(nStart, 2);
				nStart = nStart + 2;

				DateTime gHiduke;

				try{
					gHiduke = System.Convert.ToDateTime(bufp +"/"+ bufs +"/"+hensu);
				}
				catch{
					return rtn;
				}

				// A date later than today makes the key invalid.
				if (gHiduke > DateTime.Today){
					return rtn;
				}

				gCode = gCode + bufp + bufs + hensu;
				//gCodeのバイト合計計算
				ASCIIEncoding ae = new ASCIIEncoding();
				bs = ae.GetBytes(gCode);
				int gB;
				gB = 0;
				// Keeps a running byte sum modulo 256, so the result always fits in two hex
				// digits.
				for (i=0; i <= bs.Length-1; i++) {
					gB = gB + bs[i];
					gB = gB % 256;
				}
				// The "X" format gives uppercase hex without padding. For example, a sum of 10
				// gives "A", which is padded to "0A", so lowercase check characters never match.
				pass = gB.ToString("X");

				if (pass.Length == 1){
					pai = "0" + pass;
				} else {
					pai = pass;
				}

				if (!(UCode.Substring(nStart, 2) == pai)){
					return rtn;
				}
			}
			catch{
				return rtn;
			}
    
			// rtn is still false here, so this returns true only when every check passed.
			return !rtn;
		}
		
		private void cmdJumpPage_Click(object sender, System.EventArgs e)
		{
			//JumpPage
			ShellExecute(0, "open", "http://www.vendor.example/products/reports.net/buy.html", null, "", 5 );
		}

		private void cmdOK_Click(object sender, System.EventArgs e)
		{
			string gMsg = "";
			//OK
			if (txtCD.Enabled == true){
				if (txtCD.Text != "") {
					if (BUCode(txtCD.Text) == true) {
						PutIni();	//ini書く
						MessageBox.Show(this, "ライセンスキーが正常に登録されました！！\nありがとうございました。m(_ _)m");
						licenseKey = txtCD.Text;
						this.Close();
						return;
					} else {
						txtCD.Focus();
						gMsg = "ライセンスキーが間違っています。正しいライセンスキーを入力して下さい。";
						gMsg = gMsg + "\nユーザ登録を行うと貴殿だけのライセンスキーがメールで送られてきます。";
						gMsg = gMsg + "\n購入＆ユーザ登録を行いますか？";
						DialogResult dRe = MessageBox.Show(this, gMsg, "ライセンスキー間違い", MessageBoxButtons.YesNo);
						if (dRe == DialogResult.Yes){
							ShellExecute(0, "open", "http://www.vendor.example/products/reports.net/buy.html", null, "", 5 );
							return;
						}
						else return;
					}
				} else {
					txtCD.Focus();
					gMsg = "ライセンスキーが入力されていません。正しいライセンスキーを入力して下さい。";
					gMsg = gMsg + "\nユーザ登録を行うと貴殿だけのライセンスキーがメールで送られてきます。";
					gMsg = gMsg + "\n購入＆ユーザ登録を行いますか？";
					DialogResult dRe = MessageBox.Show(this, gMsg, "ライセンスキー未入力", MessageBoxButtons.YesNo);
					if (dRe == DialogResult.Yes){
						ShellExecute(0, "open", "http://www.vendor.example/products/reports.net/buy.html", null, "", 5 );
						return;
					}
					else{
						return;
					}
				}
			}
		}
		private void PutIni()
		{
			string filepath, txtVal;
			filepath = Environment.GetFolderPath(Environment.SpecialFolder.Windows);//Windowsのフォルダのパス
			txtVal = txt2asc(txtCD.Text);

			DateTime gT;
			gT = DateTime.Now;

			// Sets the system date and time to fixed values for the ini write, then restores them
			// from gT, which was saved before the change.
			Microsoft.VisualBasic.DateAndTime.DateString = "1997/12/18";
			Microsoft.VisualBasic.DateAndTime.TimeString = "13:00:00";
			// Writes the hex form of the key under section "Win32", key "admin12", in windows.ini
			// in the Windows folder.
			WritePrivateProfileString("Win32", "admin12", txtVal, filepath + "\\windows.ini" );      
			
			Microsoft.VisualBasic.DateAndTime.DateString = gT.ToString("yyyy/M/d");
			Microsoft.VisualBasic.DateAndTime.TimeString = gT.ToString("HH:mm:ss");
		}
		
		private string txt2asc(string sIn)
		{
			ASCIIEncoding ae = new ASCIIEncoding();
			byte[] by16;
			int i;
			string gRtn="", gGo;
			by16 = ae.GetBytes(sIn);
			
			// Each byte becomes unpadded uppercase hex, so "A" gives "41", but a byte below 0x10
			// gives only one digit.
			for (i=0; i <= by16.Length-1; i++) {
				gGo = by16[i].ToString("X");
				gRtn = gRtn + gGo;
			}
			return gRtn;
		}

		private void License_Load(object sender, System.EventArgs e)
		{
			if (licenseKey != ""){
				txtCD.Text = licenseKey;
				txtCD.Enabled = false;
				lblMsg.Text = "ライセンスキーは登録済みです。\nありがとうございます。m(_ _)m";
				cmdJumpPage.Visible = false;
			}
			else{
				lblMsg.Text = "ライセンスキーが登録されていませんので、現在試用版です。";
			}
			return;
		}
	}
}
