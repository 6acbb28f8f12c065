/*
 * Runs a dialog where a user buys a license through PayPal, registers a license key they received,
 * or stops a registered key. It keeps three stores in step: a local license file read and written
 * through clsLicenseHandler, server tables reached through clsClient, and per-product registry
 * values. The constructor loads prices and product details from the license file; when reading
 * fails, it copies them from the server product table and tries again. The Load handler fills the
 * inputs and picks one of three screens from the stored registration state. Each button runs its
 * server step first and changes the local file and registry only after that succeeds. Public
 * x-prefixed wrappers and LicenseStatus let other code run the same checks without showing the
 * dialog.
 */
namespace Pelrira.Util
{
	using System.Text.RegularExpressions;
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using Microsoft.Win32;
	using Trads.Lambda;
	using System.Data;
	using System.Text;
	using System.Runtime.InteropServices;
	using System.Management;

	/// <summary>
	/// frmLicense_en の概要の説明です。
	/// </summary>
	public class frmLicense_en : System.Windows.Forms.Form, I_licenseForm
	{
		#region 外部プロパティ

		private Label txt説明;
		private Panel pnlRequest;
		private TextBox txt製品名;
		private Label txt送信内容;
		private NumericUpDown txtライセンス数;
		private Label label5;
		private TextBox txt支払金額;
		private Label lbl;
		private Label label8;
		private ComboBox cbo製品内訳;
		private Label lbl製品内訳;
		private Button btnRequest;
		private Label label3;
		private Label lblName;
		private TextBox txt使用者コード;
		private PictureBox pictureBox1;
		private Button cmdCancel;
		private Button cmdJumpPage;
		private Panel pnlRegist;
		private Button btnRegist;
		private TextBox txtCD;
		private Label label2;
		private Label label1;
		private Button btn問合せ;
		private Label txt割引;
		private Label label7;
		private TextBox txt法人名;
		private ComboBox cboサポート;
		private LinkLabel lblSupport;
		private TextBox txt使用者名;
		private Label label4;
		private TextBox txtFirstName;
		private Label label6;
		private TextBox txtLastName;
		private Button btn停止;

		/// <summary>
		/// Set only by _判定: true when the license file exists, the terminal check passes and the
		/// registration state starts with 登録済.
		/// </summary>
		private bool _HasLicense;
		
		/// <summary>
		/// Replaced with a new clsLicenseHandler by the constructor, btn停止_Click and every server
		/// step that saves, so code should read licenseInfo again after those calls rather than
		/// keep an earlier instance.
		/// </summary>
		clsLicenseHandler _licenseInfo = null;

		/// <summary>
		/// ライセンスファイルのハンドリングクラスのインスタンス
		/// </summary>
		public clsLicenseHandler licenseInfo	// ★コンストラクタで初期化必要。
		{
			get { return _licenseInfo; }
			set { _licenseInfo = value; }
		}

		bool _oldLicense = false;

		/// <summary>
		/// 登録の場合はfalse、確認の場合はtrue
		/// </summary>
		public bool oldLicense
		{
			get { return _oldLicense; }
			set { _oldLicense = value; }
		}

		//　元々が親フォームとして使う予定のものではないため
		//　(Formクラスで継承無しで使われる前提でない）
		//　外部案件用にダミー連結する為のメソッド
		//　こちらは、親フォームのdefaultの実行メソッドをdefaultで呼んでいます。
		public DialogResult ShowLicenseDialog()
		{
			return ShowDialog();
		}

		//　元々が親フォームとして使う予定のものではないため
		//　(Formクラスで継承無しで使われる前提でない）
		//　外部案件用にダミー連結する為のメソッド
		//　こちらも、親フォームのdefaultの実行メソッドをdefaultで呼んでいます。
		public DialogResult ShowLicenseDialog(IWin32Window owner)
		{
			return ShowDialog(owner);
		}
		/// <summary>
		/// Product code. It names the registry subkey and is matched in the server WHERE clauses
		/// for the product table and for request corrections.
		/// </summary>
		private string myProductId  = "";
		private string my製品名_    = "";
		private string my製品販売URL_ = "";
		/// <summary>
		/// Price per license from the license file. Every amount shown is (my単価_ + support price) ×
		/// license count; for example, a price of 100, 3-year support of 30 and 2 licenses gives
		/// (100 + 30) × 2 = 260, shown as "$260.00".
		/// </summary>
		private int my単価_         = 0;
		private int my単価3_        = 0; //保守料 3年分
		private int my単価5_        = 0; //保守料 5年分
		/// <summary>
		/// Version text and its whole-number part. myIntVer_ is 8 or more only when a nonempty
		/// Remote2 value should be written to the registry.
		/// </summary>
		private string myVer_       = "";
		private int myIntVer_       = 0;
		
		//　外部案件用にダミー連結する為のプロパティ
		public string ProductId
		{
			set{ myProductId = value; }
			get{ return myProductId;  }
		}

		#endregion	// 外部プロパティ

		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components = null;

		#region Dllimport
		/// <summary>
		/// Used only by cmdJumpPage_Click; the nShowCmd value 5 is the Win32 SW_SHOW constant.
		/// </summary>
		[DllImport("shell32.dll")]
		private static extern int ShellExecute(int hwnd, string lpOperation,
			string lpFile, string lpParameters, string lpDirectory, int nShowCmd);
		#endregion	// Dllimport

		#region メンバ変数

		/// <summary>
		/// model and serial are filled by the Load handler and feed every registry write. seq holds
		/// the SEQ of the last request row that _申請処理 inserted or updated, and is passed to PayPal
		/// as os2.
		/// </summary>
		string model        = "";
		string serial       = "";
		string seq          = "";

		#endregion	// メンバ変数

		#region コンストラクタ メイン

		/// <summary>
		/// Designer controls must exist before anything writes to them, so InitializeComponent runs
		/// first. The clsSystemInfo settings are made before the handler is built from ProductId.
		/// </summary>
		public frmLicense_en(string paraProductId)
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();

			# region 設定値読み込み程度なので、コンストラクタ内で行っている

			//　外部案件用にダミー連結する為のプロパティ
			//　念の為、コマンドラインからの値は上書きをさせない処理にする。
			if(myProductId == "")
			{
				myProductId = paraProductId;
			}

			clsSystemInfo.x法人ID = "PELRIRA";
			clsSystemInfo.xSystemID = "PelriraLicense";
			clsSystemInfo.xSetAppDataDir();	// VistaのアプリデータフォルダはVirtualStoreのためConstructirで引数設定してもまずい事情

			// By this point ProductId holds paraProductId, so the handler opens that product's
			// license file.
			licenseInfo = new clsLicenseHandler(this.ProductId);

			// When the license file is missing or the terminal check fails, construction stops
			// here: the product name, detail list and prices stay blank or zero.
			if(!x判定())
			{
				return;
			}

			string paraHanbaiNaiyaku;
			string[] paraNaiyaku;
			string paraStandardNaiyaku;

			#region 外部案件用のcatch回避処理

			// The loop ends only through break, after every read succeeds, or through return, when
			// the server query reports an error. Any exception in the outer try refills the file
			// from the server, saves it, and repeats the reads.
			while(true)
			{
				try
				{
					my製品名_    = System.Convert.ToString(licenseInfo.xGetItem("製品名_en"));
					my単価_      = System.Convert.ToInt32 (licenseInfo.xGetItem("単価_en"));
					my単価3_     = System.Convert.ToInt32 (licenseInfo.xGetItem("サポート単価_3年_en"));
					my単価5_     = System.Convert.ToInt32 (licenseInfo.xGetItem("サポート単価_5年_en"));
					my製品販売URL_ = System.Convert.ToString(licenseInfo.xGetItem("製品販売URL_en"));

					paraHanbaiNaiyaku = System.Convert.ToString(licenseInfo.xGetItem("製品内訳_en"));
					// Splitting "A,B" gives ["A","B"], but splitting "" gives one empty element.
					// That is why the detail combo is filled only when the first element is
					// nonempty.
					paraNaiyaku = paraHanbaiNaiyaku.Split(',');
					paraStandardNaiyaku = System.Convert.ToString(licenseInfo.xGetItem("製品内訳既定値_en"));

					// ver is read in its own try, so a missing version becomes "" instead of
					// triggering the outer catch and a server refetch.
					try
					{
						myVer_       = System.Convert.ToString(licenseInfo.xGetItem("ver"));
					}
					catch
					{
						myVer_       = "";
					}

					try
					{
						// "8.5" parses to 8.5 and truncates to 8; "" throws and becomes 0, which
						// keeps Remote2 empty in every registry write.
						myIntVer_       =(int)System.Convert.ToDouble(myVer_);
					}
					catch
					{
						myIntVer_       = 0;
					}
				}
				catch
				{
					//　本来のパッケージ値のままで、現在の単価設定を読みに行く。
					clsClient wClient = null;
					Trads.Lambda.clsRet wRet = new clsRet();

					wClient = new clsClient("PELRIRA");
					wRet = wClient.xForcibleLogin(clsClientInfo.xLoginUserID,clsClientInfo.xLoginPassword);

					StringBuilder wSQL = new StringBuilder();
					wSQL.Append("select * from TBL製品名");
					// Quotes in the product code are doubled by _EscapeSQL, so the value stays
					// inside the SQL string literal.
					wSQL.Append(" where 製品記号 = '" + _EscapeSQL(myProductId) + "'");
					wRet = wClient.xGetData(wSQL.ToString());

					if (wRet.xIsError)
					{
						return;
					}

					DataTable wResult = wRet.xGetDataTable(0);

					// The columns are written under the same keys the try block reads, so the next
					// pass of the loop finds them in the saved file.
					licenseInfo.xSetItem("製品名_en"         ,wResult.Rows[0]["製品名_en"          ].ToString());
					licenseInfo.xSetItem("単価_en"           ,wResult.Rows[0]["単価_en"			   ].ToString());
					licenseInfo.xSetItem("サポート単価_3年_en",wResult.Rows[0]["サポート単価_3年_en"].ToString());
					licenseInfo.xSetItem("サポート単価_5年_en",wResult.Rows[0]["サポート単価_5年_en"].ToString());
					licenseInfo.xSetItem("製品URL_en"        ,wResult.Rows[0]["製品URL_en"         ].ToString());
					licenseInfo.xSetItem("製品販売URL_en"      ,wResult.Rows[0]["製品販売URL_en"       ].ToString());
					licenseInfo.xSetItem("製品内訳_en"        ,wResult.Rows[0]["製品内訳_en"         ].ToString());
					licenseInfo.xSetItem("製品内訳既定値_en"   ,wResult.Rows[0]["製品内訳既定値_en"    ].ToString());

					licenseInfo.xSave();
					continue;
				}

				break;
			}
			#endregion	// 外部案件用のcatch回避処理

			//　製品名を表示
			txt製品名.Text = my製品名_;

			//　製品内訳は複数になり得るため、コンボボックスで表現する。
			cbo製品内訳.Enabled = false;
			// The padded label text also acts as a flag: Load, btnRequest_Click and btn停止_Click
			// re-enable the detail combo only when the label reads "Product Detail".
			lbl製品内訳.Text = "    Detail";
			if (paraNaiyaku.Length > 0)
			{
				if (paraNaiyaku[0] != "")
				{
					cbo製品内訳.Enabled = true;
					for (int i = 0 ; i < paraNaiyaku.Length ; i++)
					{
						cbo製品内訳.Items.Add(paraNaiyaku[i]);
					}
					cbo製品内訳.Text = paraStandardNaiyaku;
					lbl製品内訳.Text = "Product Detail";
				}
			}

			cbo製品内訳.Text = paraStandardNaiyaku;

			#endregion	// 設定値読み込み程度なので、コンストラクタ内で

		}
		#endregion	// コンストラクタ メイン

		#region Load イベント

		private void License_en_Load(object sender, System.EventArgs e)
		{
			// Must run before any registry write, because the Closed, register and stop handlers
			// all build values from model and serial. The string it returns is not used here.
			getHDDModelSerialNumber(ref model, ref serial);

			cboサポート.Text = "Free Support";

			try
			{
				cbo製品内訳.Text = System.Convert.ToString(licenseInfo.xGetItem("現在製品内訳"));
				string wサポート = System.Convert.ToString(licenseInfo.xGetItem("現在サポート"));

				// The stored support text is matched by the digits the designer items contain: " 3
				// " selects "Commercial support 3 years" (index 1) and " 5 " selects index 2. The
				// empty catch keeps the defaults when these items were never saved.
				if (wサポート.IndexOf(" 3 ") >= 0)
				{
					cboサポート.SelectedIndex = 1;
				}
				else if (wサポート.IndexOf(" 5 ") >= 0)
				{
					cboサポート.SelectedIndex = 2;
				}

			}
			catch
			{
			}
			
			txt法人名.Text = licenseInfo.xGetItem("法人名");
			txt使用者名.Text = licenseInfo.xGetItem("使用者名");
			txtFirstName.Text = licenseInfo.xGetItem("FirstName");
			txtLastName.Text = licenseInfo.xGetItem("LastName");
			txt使用者コード.Text = licenseInfo.xGetItem("使用者コード");
			txtライセンス数.Text = licenseInfo.xGetItem("ライセンス数");

			// An empty stored count falls back to 1, which is also the control's minimum.
			if(txtライセンス数.Text == "") txtライセンス数.Text = "1";
			
			//　支払金額は、ライセンス数ｘ(単価＋サポート単価)
			int wPao技術料 = 0;

			if(cboサポート.Text.IndexOf(" 3 ") >= 0)
			{
				wPao技術料 = my単価3_;
			}
			else if(cboサポート.Text.IndexOf(" 5 ") >= 0)
			{
				wPao技術料 = my単価5_;
			}
			// Same formula as the ValueChanged, Leave and SelectedIndexChanged handlers. N2 uses
			// the current culture's separators; in en-US, 1300 shows as "$1,300.00".
			txt支払金額.Text = string.Format("${0:N2}",(my単価_ + wPao技術料) * txtライセンス数.Value);

			// A stopped license keeps an empty key box, so the user can enter a new key.
			if(licenseInfo.xライセンス登録状態 != "停止中")
			{
				txtCD.Text = licenseInfo.xライセンス番号;
			}

			// Inputs open up only when no full name was saved or the license is stopped. Otherwise
			// they are locked, and the next click on btnRequest unlocks them for a correction.
			if(txt使用者名.Text == "" || licenseInfo.xライセンス登録状態 == "停止中")
			{
				btnRequest.Text = get申請ボタン文字列();

				txtライセンス数.Enabled = true;
				cboサポート.Enabled = true;
				txt法人名.Enabled = true;
				txtFirstName.Enabled = true;
				txtLastName.Enabled = true;
				txt使用者コード.Enabled = true;
				if (lbl製品内訳.Text == "Product Detail") cbo製品内訳.Enabled = true;
			}
			else
			{
				btnRequest.Text = get申請ボタン文字列() + " - Correct" ;//"- 訂正処理";

				txtライセンス数.Enabled = false;
				cboサポート.Enabled = false;
				txt法人名.Enabled = false;
				txtFirstName.Enabled = false;
				txtLastName.Enabled = false;
				txt使用者コード.Enabled = false;
				cbo製品内訳.Enabled = false;
			}

			// The stop button is shown only in the registered state below, or after a successful
			// registration.
			btn停止.Visible = false;

			// Registered locks both panels. Because txtCD is then disabled, the Closed handler
			// writes the registered form of the registry values.
			if (licenseInfo.xライセンス登録状態 == "登録済")
			{
				txtCD.Text = licenseInfo.xライセンス番号;

				txtCD.Enabled = false;

				txt説明.Text =   "Your license key has been registered." 
					 + System.Environment.NewLine
					 + "Thank you. :-)";

				pnlRequest.Enabled = false;
				pnlRegist.Enabled = false;
				btn停止.Visible = true;

			}
			else if(licenseInfo.xライセンス登録状態 == "申請中")
			{
				txt説明.Text  = "  Your registration is being processed."
					+ System.Environment.NewLine;
				txt説明.Text += "  Your license key will be e-mailed by us.  After entering the license key, click the “Register License” button." 
					+ System.Environment.NewLine;
				txt説明.Text += "  Then restrictions for your demoware will be removed.";
			}
			else 
			{
				txt説明.Text = "  This is a demoware because a license key is not registered."
					+ System.Environment.NewLine;
				txt説明.Text += "  If you would like to purchase a license, fill in the following items and click the “Buy now” button after the payment for the product."
					+ System.Environment.NewLine;
				txt説明.Text += "  Your license key will be sent by us after confirmation of payment and procedure for registration."
					+ System.Environment.NewLine;
				txt説明.Text += "  If you already have your license key purchased through web or by some other method,"
					+ System.Environment.NewLine;
				txt説明.Text += "   fill in the following items and click the “Register License” button.";
			}
		}

		#endregion	// Load イベント

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Standard designer disposal: only the components container is disposed explicitly;
			// the base class handles the controls.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region First Name ・ Last Name Leave

		/// <summary>
		/// The hidden read-only txt使用者名 holds "First Last". Load tests it for emptiness, and _申請処理
		/// stores it as both the user name and the payer name.
		/// </summary>
		private void txtFirstName_Leave(object sender, System.EventArgs e)
		{
			txt使用者名.Text = txtFirstName.Text + " " + txtLastName.Text;
		}

		private void txtLastName_Leave(object sender, System.EventArgs e)
		{
			txt使用者名.Text = txtFirstName.Text + " " + txtLastName.Text;
		}

		#endregion	// First Name ・ Last Name Leave

		#region 登録ボタン

		/// <summary>
		/// x登録処理 returns -1 for an error, 0 when the server updated no row, and 1 on success; only
		/// 1 changes the screen and the registry.
		/// </summary>
		private void btnRegist_Click(object sender, System.EventArgs e)
		{
			if(txtCD.Text.Trim() == "")
			{
				txtCD.Focus();
				MessageBox.Show( "Enter your license key.");
			}
			else
			{
				//　登録
				Cursor.Current = Cursors.WaitCursor;
				int wRet = x登録処理(txtCD.Text);

				Cursor.Current = Cursors.Default;

				if(wRet < 0)
				{
					MessageBox.Show("Sorry, error occured. maybe network firewall.");
				}
				else if(wRet == 0)
				{
					MessageBox.Show("The entered license key is not valid.");
				}
				else
				{
					//　正常に登録情報がサーバー側にあったと判断し以下、ローカル側の登録処理を行う
					txtCD.Enabled = false;

					txt説明.Text = "Your license key has been registered successfully." + "\n" + "Thank you. :-)";

					pnlRequest.Enabled = false;
					pnlRegist.Enabled = false;

					//ローカルレジストリを書き出す
					string remote  = getHDDSerialNumber_HasLicense(model,serial);
					// Remote2 is fixed text around two 2-character slices of remote, taken at
					// positions 2 and 4. remote always begins with a fixed prefix longer than six
					// characters, so both Substring calls stay in range.
					string remote2 = "452" + remote.Substring(2,2) + "87A15b" + remote.Substring(4,2) + "047";
					//remote.SubString()部分は本体とあわせること
					RegistryKey regkey = Registry.CurrentUser.CreateSubKey(@"Software\Pelrira@Office\" + myProductId);
					// レジストリにキー設定
					regkey.SetValue("Remote", remote);
					// Only version 8 or higher gets a Remote2 value; older versions store an empty
					// string under the same name.
					if(myIntVer_ >= 8)
					{
						regkey.SetValue("Remote2", remote2);
					}
					else
					{
						regkey.SetValue("Remote2", "");
					}
					// 終了処理
					regkey.Close();

					// Writing under LocalMachine can throw, for example without write access. The
					// code then tries the Wow6432Node path, and when that also throws, it keeps
					// only the CurrentUser copy and reports nothing.
					try
					{
						RegistryKey regkeyLM = Registry.LocalMachine.CreateSubKey(@"Software\Pelrira@Office\" + myProductId);
						regkeyLM.SetValue("Remote", remote);
						if(myIntVer_ >= 8)
						{
							regkeyLM.SetValue("Remote2", remote2);
						}
						else
						{
							regkeyLM.SetValue("Remote2", "");
						}

						// 終了処理
						regkeyLM.Close();
					}
					catch
					{
						try
						{
							RegistryKey regkeyLM = Registry.LocalMachine.CreateSubKey(@"Software\Wow6432Node\Pelrira@Office\" + myProductId);
							regkeyLM.SetValue("Remote", remote);
							if(myIntVer_ >= 8)
							{
								regkeyLM.SetValue("Remote2", remote2);
							}
							else
							{
								regkeyLM.SetValue("Remote2", "");
							}

							// 終了処理
							regkeyLM.Close();
						}
						catch
						{
						}
					}
					
					btn停止.Visible = true;
				}
			}
		}

		#endregion	// 登録ボタン

		#region 問合せボタン

		private void btn問合せ_Click(object sender, System.EventArgs e)
		{
			// Opens the default mail handler with a subject of "Re: " plus the product name.
			System.Diagnostics.Process.Start( string.Format("mailto:{0}?subject={1}", "info@vendor.example", "Re: " + txt製品名.Text ) );

		}
		#endregion	// 問合せボタン

		#region ショッピングカート

		private void cmdJumpPage_Click(object sender, System.EventArgs e)
		{
			// Opens the sales URL read in the constructor with its default handler; an empty URL
			// is passed unchanged.
			ShellExecute(0, "open", my製品販売URL_, null, "", 5);
		}
		
		#endregion	// ショッピングカート
		#region 申請ボタン

		/// <summary>
		/// The button has three roles. When the inputs are locked, a click unlocks them and adds "
		/// - Update" to the caption, and the next successful click sends a correction. Otherwise
		/// the first name, last name and e-mail are checked in that order before anything is sent.
		/// </summary>
		private void btnRequest_Click(object sender, System.EventArgs e)
		{
			//　入力欄が無効になっている場合は
			//　訂正のため入力可能にする。
			if(txt使用者コード.Enabled == false)
			{
				btnRequest.Text = get申請ボタン文字列() + " - Update" ;//"- 訂正処理";

				txt法人名.Enabled = true;
				txtFirstName.Enabled = true;
				txtLastName.Enabled = true;
				txtライセンス数.Enabled = true;
				cboサポート.Enabled = true;
				txt使用者コード.Enabled = true;
				if (lbl製品内訳.Text == "Product Detail") cbo製品内訳.Enabled = true;
			}
			else if(txtFirstName.Text.Trim() == "")
			{
				MessageBox.Show("Enter your first name.");
			}
			else if(txtLastName.Text.Trim() == "")
			{
				MessageBox.Show("Enter your last name.");
			}
			else
			{
				Regex regMail1 = new Regex(@"\b[A-Z0-9._%+-]+@[A-Z0-9.-]+\.[A-Z]{2,4}\b", RegexOptions.IgnoreCase);
				Match mchMail1 = regMail1.Match(txt使用者コード.Text);
				if(mchMail1.Success == false) 
				{
					txt使用者コード.Focus();
					MessageBox.Show("Enter your e-mail address in a correct form.");
				}
				else
				{
					//　申請
					Cursor.Current = Cursors.WaitCursor;
					
					// PayPal opens only after the server row is written and the local file saved
					// as 申請中; on failure the screen stays as it was.
					if (_申請処理())
					{
						// The per-license amount divides the total by the count: "$260.00" with 2
						// licenses gives 260 / 2 = 130, sent as "$130.00". total_amount is the
						// total without the dollar sign.
						string wPostData
							= "?cmd=_ext-enter&redirect_cmd=_xclick"
							+ "&hosted_button_id=YOUR_HOSTED_BUTTON_ID"
							+ "&receiver_email=en@vendor.example"
							+ "&business=en@vendor.example"
							+ "&item_name=" + txt製品名.Text
							+ "&currency_code=USD"
							+ "&undefined_quantity=1"
							+ "&charset=utf-8"
							+ "&address_override=1"
							+ "&email=" + txt使用者コード.Text
							+ "&first_name=" + txtFirstName.Text
							+ "&last_name=" + txtLastName.Text
							+ "&quantity=" + txtライセンス数.Text
							+ "&amount=" + string.Format("${0:N2}",System.Convert.ToDouble(txt支払金額.Text.Replace("$","")) / System.Convert.ToInt32(txtライセンス数.Text))
							+ "&total_amount=" + txt支払金額.Text.Replace("$","");

						// When the detail combo is disabled, os0 is sent empty instead of the
						// combo text.
						if(cbo製品内訳.Enabled)
						{
							wPostData = wPostData + "&on0=Product Detail&os0=" + cbo製品内訳.Text;
						}
						else
						{
							wPostData = wPostData + "&on0=Product Detail&os0=";
						}

						wPostData = wPostData + "&on1=company&os1=" + txt法人名.Text;
						// seq links the PayPal payment to the request row found at the end of
						// _申請処理.
						wPostData = wPostData + "&on2=seq&os2=" + seq;

						System.Diagnostics.Process.Start("https://www.paypal.com/cgi-bin/webscr" + wPostData);

						txt説明.Text  = "  Your registration is being processed."
							+ System.Environment.NewLine;
						txt説明.Text += "  Your license key will be e-mailed by us.  After entering the license key, click the “Register License” button."
							+ System.Environment.NewLine;
						txt説明.Text += "  Then restrictions for your demoware will be removed.";

							// The inputs are locked next, so the following click takes the unlock
							// branch and replaces this caption with the Update form.
							btnRequest.Text = get申請ボタン文字列() + " - (Re-entry)"; //"- 再処理" ;

						//　申請を行った時点で、入力不可にする。
						txtライセンス数.Enabled = false;
						cboサポート.Enabled = false;
						txt法人名.Enabled = false;
						txtFirstName.Enabled = false;
						txtLastName.Enabled = false;
						txt使用者コード.Enabled = false;
						cbo製品内訳.Enabled = false;
					}

					Cursor.Current = Cursors.Default;
				}
			}
		}
		#endregion	// 申請ボタン

		#region ボタン文字列の動的変化を起こす部分

		/// <summary>
		/// Base caption for btnRequest. _申請処理 looks for "Update" in the caption to choose UPDATE
		/// over INSERT, so the suffixes added to this text matter.
		/// </summary>
		private string get申請ボタン文字列()
		{
			return "Buy now (PayPal)";
		}
		#endregion	// ボタン文字列の動的変化を起こす部分

		#region 支払金額から通貨記号と桁区切りを除去
		private string get支払金額()
		{
			// Turns the displayed amount into a bare number for the server and the mail job:
			// "$1,300.00" becomes "1300.00". Both dollar forms are removed, along with thousands
			// commas.
			string strRetStr = txt支払金額.Text;

			strRetStr = strRetStr.Replace(",", "");
			strRetStr = strRetStr.Replace("US$", "");
			strRetStr = strRetStr.Replace("USD", "");
			strRetStr = strRetStr.Replace("$", "");

			return strRetStr;

		}
		#endregion	// 支払金額から通貨記号と桁区切りを除去

		#region ライセンス数が変わったら、支払金額も再計算

		/// <summary>
		/// Recomputes the amount whenever the count changes. This version also matches the "3年" and
		/// "5年" forms of the support text.
		/// </summary>
		private void txtライセンス数_ValueChanged(object sender, System.EventArgs e)
		{
			int wPao技術料 = 0;

			if(cboサポート.Text.IndexOf("3年") >= 0
				|| cboサポート.Text.IndexOf(" 3 ") >= 0)
			{
				wPao技術料 = my単価3_;
			}
			else if(cboサポート.Text.IndexOf("5年") >= 0
				|| cboサポート.Text.IndexOf(" 5 ") >= 0)
			{
				wPao技術料 = my単価5_;
			}
			txt支払金額.Text = string.Format("${0:N2}",(my単価_ + wPao技術料) * txtライセンス数.Value);
		}

		#endregion	// ライセンス数が変わったら、支払金額も再計算

		#region 閉じるボタン

		private void cmdCancel_Click(object sender, System.EventArgs e)
		{
			// Closing raises frmLicense_en_Closed, which rewrites the registry values.
			Close();
		}

		#endregion	// 閉じるボタン

		#region ライセンス数フォーカス失った

		private void txtライセンス数_Leave(object sender, System.EventArgs e)
		{
			int wPao技術料 = 0;

			if(cboサポート.Text.IndexOf("3年") >= 0
				|| cboサポート.Text.IndexOf(" 3 ") >= 0)
			{
				wPao技術料 = my単価3_;
			}
			else if(cboサポート.Text.IndexOf("5年") >= 0
				|| cboサポート.Text.IndexOf(" 5 ") >= 0)
			{
				wPao技術料 = my単価5_;
			}
			txt支払金額.Text = string.Format("${0:N2}",(my単価_ + wPao技術料) * txtライセンス数.Value);
		}

		#endregion	// ライセンス数フォーカス失った
	  
		#region 外部案画面移動用パブリックプロパティ（外部案件用に復元）
		
		//　メインフォーム終了時にレジストリを
		//　ローカルマシーンにも書き出します。
		private void frmLicense_en_Closed(object sender, System.EventArgs e)
		{
			// A disabled key box means registered: Load disables it for 登録済, and so does a
			// successful registration. In that case the registered form is written; otherwise, the
			// unregistered form. This runs on every close, so the registry matches the last state
			// shown.
			if(txtCD.Enabled == false)
			{
				// Same composition and write order as in btnRegist_Click: CurrentUser first, then
				// LocalMachine, then the Wow6432Node fallback.
				string remote  = getHDDSerialNumber_HasLicense(model,serial);
				string remote2 = "452" + remote.Substring(2,2) + "87A15b" + remote.Substring(4,2) + "047";
				//remote.SubString()部分は本体とあわせること
				RegistryKey regkey = Registry.CurrentUser.CreateSubKey(@"Software\Pelrira@Office\" + myProductId);
				// レジストリにキー設定
				regkey.SetValue("Remote", remote);
				if(myIntVer_ >= 8)
				{
					regkey.SetValue("Remote2", remote2);
				}
				else
				{
					regkey.SetValue("Remote2", "");
				}
				// 終了処理
				regkey.Close();

				try
				{
					RegistryKey regkeyLM = Registry.LocalMachine.CreateSubKey(@"Software\Pelrira@Office\" + myProductId);
					regkeyLM.SetValue("Remote", remote);
					if(myIntVer_ >= 8)
					{
						regkeyLM.SetValue("Remote2", remote2);
					}
					else
					{
						regkeyLM.SetValue("Remote2", "");
					}

					// 終了処理
					regkeyLM.Close();
				}
				catch
				{
					try
					{
						RegistryKey regkeyLM = Registry.LocalMachine.CreateSubKey(@"Software\Wow6432Node\Pelrira@Office\" + myProductId);
						regkeyLM.SetValue("Remote", remote);
						if(myIntVer_ >= 8)
						{
							regkeyLM.SetValue("Remote2", remote2);
						}
						else
						{
							regkeyLM.SetValue("Remote2", "");
						}
						
						// 終了処理
						regkeyLM.Close();
					}
					catch
					{

					}
				}
			}
			else
			{
				// The unregistered form uses different fixed text and replacements; Remote2 takes
				// its slices at the same positions.
				string remote  = getHDDSerialNumber_NotHasLicense(model,serial);
				string remote2 = "452" + remote.Substring(2,2) + "87A15b" + remote.Substring(4,2) + "047";
				//remote.SubString()部分は本体とあわせること
				RegistryKey regkey = Registry.CurrentUser.CreateSubKey(@"Software\Pelrira@Office\" + myProductId);

				// レジストリにキー設定
				regkey.SetValue("Remote", remote);
				if(myIntVer_ >= 8)
				{
					regkey.SetValue("Remote2", remote2);
				}
				else
				{
					regkey.SetValue("Remote2", "");
				}
				// 終了処理
				regkey.Close();

				try
				{
					RegistryKey regkeyLM = Registry.LocalMachine.CreateSubKey(@"Software\Pelrira@Office\" + myProductId);
					regkeyLM.SetValue("Remote", remote);

					if(myIntVer_ >= 8)
					{
						regkeyLM.SetValue("Remote2", remote2);
					}
					else
					{
						regkeyLM.SetValue("Remote2", "");
					}
					// 終了処理
					regkeyLM.Close();
				}
				catch
				{
					try
					{
						RegistryKey regkeyLM = Registry.LocalMachine.CreateSubKey(@"Software\Wow6432Node\Pelrira@Office\" + myProductId);
						regkeyLM.SetValue("Remote", remote);

						if(myIntVer_ >= 8)
						{
							regkeyLM.SetValue("Remote2", remote2);
						}
						else
						{
							regkeyLM.SetValue("Remote2", "");
						}

						// 終了処理
						regkeyLM.Close();
					}
					catch
					{

					}
				}
			}

		} // frmLicense_en_Closed(object sender, System.EventArgs e)

		//　レジストリ値作成用の変数調達
		internal string getHDDModelSerialNumber
			( ref string Model
			, ref string SerialNumber
			)
		{
			// Asks WMI for the disk that holds the OS and returns its model and serial through the
			// ref parameters. When no serial is found, it falls back to other IDs. Any WMI failure
			// clears both values and moves on to the fallbacks.
			string stResult = "";

			//　WMIが無い環境(Mono等)では例外となるため、モデル・シリアル無しとして下の代替IDへ進む
			try
			{
			ManagementObjectSearcher os = new ManagementObjectSearcher("Select * from Win32_OperatingSystem");

			string OSName     = "";

			foreach (ManagementObject mo in os.Get())
			{
				// When WMI returns several OS entries, the last one's Name is kept.
				OSName     = mo["Name"].ToString();
			}

			//OSがインストールされているのがどのＨＤＤか　ＯＳで確認
			int iHDD = 0;

			try
			{
				// The digit right after "Harddisk" in the OS name picks the disk index; a name
				// containing "Harddisk0" gives 0. Only one character is read, so index 12 would
				// read as 1. If "Harddisk" is absent, IndexOf gives -1 and the read starts at
				// index 7; a non-digit there throws and iHDD stays 0.
				int iStart = OSName.IndexOf("Harddisk") + 8;
				iHDD = Convert.ToInt16(OSName.Substring(iStart, 1));
			}
			catch
			{
			}

			//ＨＤＤのハードウェアシリアルナンバーを取得
			os = new ManagementObjectSearcher("SELECT * FROM Win32_DiskDrive WHERE Index=" + iHDD.ToString());

			// The model comes from Win32_DiskDrive and the serial from the related
			// Win32_PhysicalMedia. When several are related, the last one assigned wins.
			foreach (ManagementObject mo in os.Get())
			{
				foreach (ManagementObject WmiHDD in mo.GetRelated("Win32_PhysicalMedia"))
				{
					Model        = mo["Model"].ToString().Trim();
					SerialNumber = WmiHDD["SerialNumber"].ToString().Trim();
				}
			}
			}
			catch
			{
				Model = "";
				SerialNumber = "";
			}

			// The result joins model and serial with a dash, so "ABC" and "123" give "ABC-123";
			// with no model, the result is just the serial.
			stResult  = Model;
			
			if(stResult.Length > 0) stResult += "-";

			// When no disk serial was found, License.GetMacAddr is tried first and then
			// License.GetVDiskID.
			if(SerialNumber == "")
			{
				SerialNumber = License.GetMacAddr();
				if(SerialNumber == "")
				{
					SerialNumber = License.GetVDiskID();
				}
			}

			// When all sources are empty, a message is shown, but execution continues with an
			// empty serial.
			if(SerialNumber == "")
			{
				MessageBox.Show("Can not get ID!");
			}

			stResult += SerialNumber;
			return stResult;

		} // internal string getHDDModelSerialNumber(ref string Model ,ref string SerialNumber)

		//　登録完了記録用メソッド
		//　レジストリ値作成用の変数調達
		internal string getHDDSerialNumber_HasLicense
			( string Model
			, string SerialNumber
			)
		{
			string stResult = "";
			string SecondChain = "";
			string ThirdChain = "";

			// Builds the registered form from fixed text around the trimmed inputs. Each 0 in the
			// model becomes 9, so "A10" becomes "A19". In the serial, A becomes 0 and then 2
			// becomes 3, in that order, so "A2B" becomes "03B".
			SecondChain = "TbQ" + Model.Trim().Replace("0", "9") + "4sW";
			ThirdChain = "D5h6Y" + SerialNumber.Trim().Replace("A", "0").Replace("2", "3");

			stResult  = SecondChain;
			stResult += ThirdChain;

			return stResult;

		} // internal string getHDDSerialNumber_HasLicense(string Model ,string SerialNumber)

		//　登録停止記録用メソッド
		//　レジストリ値作成用の変数調達
		internal string getHDDSerialNumber_NotHasLicense
			( string Model
			, string SerialNumber
			)
		{
			string stResult = "";
			string SecondChain = "";
			string ThirdChain = "";

			// Builds the unregistered form. The model changes 3 to 9 and then 2 to 3, so "23"
			// becomes "29" and then "39". The serial changes Z to 0 and then 3 to 2, so "Z3"
			// becomes "03" and then "02".
			SecondChain = "TbQHJK" + Model.ToString().Trim().Replace("3", "9").Replace("2", "3") + "3dWNj1";
			ThirdChain = "D5h6YHJ01" + SerialNumber.ToString().Trim().Replace("Z", "0").Replace("3", "2");


			stResult  = SecondChain;
			stResult += ThirdChain;

			return stResult;

		} // internal string getHDDSerialNumber_NotHasLicense(string Model ,string SerialNumber )

		#endregion	// 外部案画面移動用パブリックプロパティ（外部案件用に復元）

		/// <summary>
		/// Stops a registered key: the server step runs first, then the screen unlocks and the
		/// registry gets the unregistered form. Finally, the license file is reopened and saved as
		/// 停止中, which replaces the 申請中 state that _停止処理 just saved.
		/// </summary>
		private void btn停止_Click(object sender, System.EventArgs e)
		{
			if(txtCD.Text.Trim() == "")
			{
				txtCD.Focus();
				MessageBox.Show("Enter your license key.");
			}
			else
			{
				//　停止
				Cursor.Current = Cursors.WaitCursor;
				// Returns -1 on error, 0 when no registered row was updated, and 1 when the stop
				// date was set.
				int wRet = x停止処理(txtCD.Text);

				Cursor.Current = Cursors.Default;

				if(wRet < 0)
				{
					MessageBox.Show("Sorry.  An error occurred. Maybe network error.");
				}
				else if(wRet == 0)
				{
					MessageBox.Show("The entered license key is not valid.");
				}
				else
				{
					//　正常にサーバー側の停止処理ができたと判断し以下、ローカル側の停止処理を行う
					txtCD.Text = "";
					txtCD.Enabled = true;

					txt説明.Text = "Your license key has expired." + "\n" + "Thank you for having used our product. :-)";

					pnlRequest.Enabled = true;
					pnlRegist.Enabled = true;

					//ローカルレジストリを打ち消す
					string remote  = getHDDSerialNumber_NotHasLicense(model,serial);
					string remote2 = "452" + remote.Substring(2,2) + "87A15b" + remote.Substring(4,2) + "047";
					//remote.SubString()部分は本体とあわせること
					RegistryKey regkey = Registry.CurrentUser.CreateSubKey(@"Software\Pelrira@Office\" + myProductId);
					// レジストリにキー設定
					regkey.SetValue("Remote", remote);
					if(myIntVer_ >= 8)
					{
						regkey.SetValue("Remote2", remote2);
					}
					else
					{
						regkey.SetValue("Remote2", "");
					}
					// 終了処理
					regkey.Close();

					try
					{
						RegistryKey regkeyLM = Registry.LocalMachine.CreateSubKey(@"Software\Pelrira@Office\" + myProductId);
						regkeyLM.SetValue("Remote", remote);

						if(myIntVer_ >= 8)
						{
							regkeyLM.SetValue("Remote2", remote2);
						}
						else
						{
							regkeyLM.SetValue("Remote2", "");
						}

						// 終了処理
						regkeyLM.Close();
					}
					catch
					{
						try
						{
							RegistryKey regkeyLM = Registry.LocalMachine.CreateSubKey(@"Software\Wow6432Node\Pelrira@Office\" + myProductId);
							regkeyLM.SetValue("Remote", remote);

							if(myIntVer_ >= 8)
							{
								regkeyLM.SetValue("Remote2", remote2);
							}
							else
							{
								regkeyLM.SetValue("Remote2", "");
							}

							// 終了処理
							regkeyLM.Close();
						}
						catch
						{

						}
					}

					btn停止.Visible = false;
					btnRequest.Text = get申請ボタン文字列();
					txtライセンス数.Enabled = true;
					cboサポート.Enabled = true;
					txt使用者名.Enabled = true;
					txt使用者コード.Enabled = true;
					if (lbl製品内訳.Text == "Product Detail") cbo製品内訳.Enabled = true;

					// A fresh handler rereads the file that _停止処理 saved before the state is
					// changed to 停止中. On the next Load, this state leaves the key box empty and
					// the inputs editable.
					licenseInfo = new clsLicenseHandler(this.ProductId);
					licenseInfo.xライセンス登録状態 = "停止中";
					licenseInfo.xSave();

				}
			}
		}

		private void lblSupport_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Marks the link as visited and opens the support document with the default handler.
			lblSupport.LinkVisited = true;
      System.Diagnostics.Process.Start("https://www.vendor.example/en/product/support.pdf");
		}

		private void cboサポート_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Support choice changes the amount with the same formula as the count handlers; "Free
			// support" matches neither digit, so its support price is 0.
			int wPao技術料 = 0;

			if(cboサポート.Text.IndexOf("3年") >= 0
				|| cboサポート.Text.IndexOf(" 3 ") >= 0)
			{
				wPao技術料 = my単価3_;
			}
			else if(cboサポート.Text.IndexOf("5年") >= 0
				|| cboサポート.Text.IndexOf(" 5 ") >= 0)
			{
				wPao技術料 = my単価5_;
			}
			txt支払金額.Text = string.Format("${0:N2}",(my単価_ + wPao技術料) * txtライセンス数.Value);
		}
    #region Windowsフォーム デザイナで生成されたコード
    /// <summary>
    /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
    /// コード エディタで変更しないでください。
    /// </summary>
    private void InitializeComponent()
    {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmLicense_en));
			this.txt説明 = new System.Windows.Forms.Label();
			this.pnlRequest = new System.Windows.Forms.Panel();
			label7 = new System.Windows.Forms.Label();
			txt法人名 = new System.Windows.Forms.TextBox();
			label6 = new System.Windows.Forms.Label();
			txtLastName = new System.Windows.Forms.TextBox();
			label4 = new System.Windows.Forms.Label();
			txtFirstName = new System.Windows.Forms.TextBox();
			this.txt製品名 = new System.Windows.Forms.TextBox();
			this.txt割引 = new System.Windows.Forms.Label();
			this.txt送信内容 = new System.Windows.Forms.Label(); 
			this.txtライセンス数 = new System.Windows.Forms.NumericUpDown(); 
			this.label5 = new System.Windows.Forms.Label();
			this.txt支払金額 = new System.Windows.Forms.TextBox();
			this.lbl = new System.Windows.Forms.Label();
			this.label8 = new System.Windows.Forms.Label();
			this.cbo製品内訳 = new System.Windows.Forms.ComboBox(); 
			this.lbl製品内訳 = new System.Windows.Forms.Label();
			this.btnRequest = new System.Windows.Forms.Button();
			this.label3 = new System.Windows.Forms.Label();
			this.txt使用者コード = new System.Windows.Forms.TextBox();
			this.lblName = new System.Windows.Forms.Label();
			this.txt使用者名 = new System.Windows.Forms.TextBox();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.cmdCancel = new System.Windows.Forms.Button();
			this.cmdJumpPage = new System.Windows.Forms.Button();
			this.pnlRegist = new System.Windows.Forms.Panel();
			this.btnRegist = new System.Windows.Forms.Button();
			this.txtCD = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.btn問合せ = new System.Windows.Forms.Button();
			this.btn停止 = new System.Windows.Forms.Button();
			this.cboサポート = new System.Windows.Forms.ComboBox();
			this.lblSupport = new System.Windows.Forms.LinkLabel();
			this.pnlRequest.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.txtライセンス数)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.pnlRegist.SuspendLayout();
			this.SuspendLayout();
			// 
			// txt説明
			// 
			this.txt説明.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.txt説明.ForeColor = System.Drawing.Color.SaddleBrown;
			this.txt説明.Location = new System.Drawing.Point(24, 52);
			this.txt説明.Name = "txt説明";
			this.txt説明.Size = new System.Drawing.Size(881, 105);
			this.txt説明.TabIndex = 46;
			this.txt説明.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// pnlRequest
			// 
			this.pnlRequest.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pnlRequest.Controls.Add(this.lblSupport);
			this.pnlRequest.Controls.Add(this.cboサポート);
			this.pnlRequest.Controls.Add(this.label7);
			this.pnlRequest.Controls.Add(this.txt法人名);
			this.pnlRequest.Controls.Add(this.label6);
			this.pnlRequest.Controls.Add(this.txtLastName);
			this.pnlRequest.Controls.Add(this.label4);
			this.pnlRequest.Controls.Add(this.txtFirstName);
			this.pnlRequest.Controls.Add(this.txt製品名);
			this.pnlRequest.Controls.Add(this.txt割引);		
			this.pnlRequest.Controls.Add(this.txt送信内容);		
			this.pnlRequest.Controls.Add(this.txtライセンス数);		
			this.pnlRequest.Controls.Add(this.label5);
			this.pnlRequest.Controls.Add(this.txt支払金額);
			this.pnlRequest.Controls.Add(this.lbl);
			this.pnlRequest.Controls.Add(this.label8);
			this.pnlRequest.Controls.Add(this.cbo製品内訳);		
			this.pnlRequest.Controls.Add(this.lbl製品内訳);
			this.pnlRequest.Controls.Add(this.btnRequest);
			this.pnlRequest.Controls.Add(this.label3);
			this.pnlRequest.Controls.Add(this.txt使用者コード);
			this.pnlRequest.Location = new System.Drawing.Point(24, 160);
			this.pnlRequest.Name = "pnlRequest";
			this.pnlRequest.Size = new System.Drawing.Size(878, 216);
			this.pnlRequest.TabIndex = 40;
			// 
			// label7
			// 
			label7.AutoSize = true;
			label7.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			label7.Location = new System.Drawing.Point(431, 20);
			label7.Name = "label7";
			label7.Size = new System.Drawing.Size(120, 16);
			label7.TabIndex = 45;
			label7.Text = "Company (optional)";
			// 
			// txt法人名
			// 
			this.txt法人名.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.txt法人名.Location = new System.Drawing.Point(553, 17);
			this.txt法人名.Name = "txt法人名";
			this.txt法人名.Size = new System.Drawing.Size(289, 23);
			this.txt法人名.TabIndex = 3;
			this.txt法人名.Text = "";
			// 
			// label6
			// 
			label6.AutoSize = true;
			label6.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			label6.Location = new System.Drawing.Point(431, 83);
			label6.Name = "label6";
			label6.Size = new System.Drawing.Size(68, 16);
			label6.TabIndex = 43;
			label6.Text = "Last Name";
			// 
			// txtLastName
			// 
			this.txtLastName.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.txtLastName.Location = new System.Drawing.Point(553, 80);
			this.txtLastName.Name = "txtLastName";
			this.txtLastName.Size = new System.Drawing.Size(289, 23);
			this.txtLastName.TabIndex = 5;
			this.txtLastName.Text = "";
			this.txtLastName.Leave += new System.EventHandler(this.txtLastName_Leave);
			// 
			// label4
			// 
			label4.AutoSize = true;
			label4.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			label4.Location = new System.Drawing.Point(431, 56);
			label4.Name = "label4";
			label4.Size = new System.Drawing.Size(70, 16);
			label4.TabIndex = 41;
			label4.Text = "First Name";
			// 
			// txtFirstName
			// 
			this.txtFirstName.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.txtFirstName.Location = new System.Drawing.Point(553, 49);
			this.txtFirstName.Name = "txtFirstName";
			this.txtFirstName.Size = new System.Drawing.Size(289, 23);
			this.txtFirstName.TabIndex = 4;
			this.txtFirstName.Text = "";
			this.txtFirstName.Leave += new System.EventHandler(this.txtFirstName_Leave);
			// 
			// txt製品名
			// 
			this.txt製品名.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.txt製品名.Location = new System.Drawing.Point(152, 13);
			this.txt製品名.Name = "txt製品名";
			this.txt製品名.ReadOnly = true;
			this.txt製品名.Size = new System.Drawing.Size(235, 23);
			this.txt製品名.TabIndex = 39;
			this.txt製品名.TabStop = false;
			// 
			// 割引
			// 
			this.txt割引.AutoSize = true;
			this.txt割引.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.txt割引.ForeColor = System.Drawing.SystemColors.GrayText;
			this.txt割引.Location = new System.Drawing.Point(711, 202);
			this.txt割引.Name = "txt割引";
			this.txt割引.Size = new System.Drawing.Size(55, 16);
			this.txt割引.TabIndex = 38;
			this.txt割引.Text = "(7割引)";
			this.txt割引.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.txt割引.Visible = false;
			// 
			// 送信内容
			// 
			this.txt送信内容.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.txt送信内容.ForeColor = System.Drawing.Color.Tomato;
			this.txt送信内容.Location = new System.Drawing.Point(16, 192);
			this.txt送信内容.Name = "txt送信内容";
			this.txt送信内容.Size = new System.Drawing.Size(416, 34);
			this.txt送信内容.TabIndex = 37;
			this.txt送信内容.Text = "PayPal";
			this.txt送信内容.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.txt送信内容.Visible = false;
			// 
			// txtライセンス数
			// 
			this.txtライセンス数.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.txtライセンス数.Location = new System.Drawing.Point(154, 118);
			this.txtライセンス数.Maximum = new decimal(new int[] {
																															 1000,
																															 0,
																															 0,
																															 0});
			this.txtライセンス数.Minimum = new decimal(new int[] {
																														 1,
																														 0,
																														 0,
																														 0});
			this.txtライセンス数.Name = "txtライセンス数";
			this.txtライセンス数.Size = new System.Drawing.Size(96, 23);
			this.txtライセンス数.TabIndex = 2;
			this.txtライセンス数.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.txtライセンス数.Value = new decimal(new int[] {
																														 1,
																														 0,
																														 0,
																														 0});
			this.txtライセンス数.ValueChanged += new System.EventHandler(this.txtライセンス数_ValueChanged);
			this.txtライセンス数.Leave += new System.EventHandler(this.txtライセンス数_Leave);
            
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.label5.Location = new System.Drawing.Point(18, 120);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(120, 16);
			this.label5.TabIndex = 36;
			this.label5.Text = "Number of Licenses";
			// 
			// txt支払金額
			// 
			this.txt支払金額.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.txt支払金額.Location = new System.Drawing.Point(154, 153);
			this.txt支払金額.Name = "txt支払金額";
			this.txt支払金額.ReadOnly = true;
			this.txt支払金額.Size = new System.Drawing.Size(232, 23);
			this.txt支払金額.TabIndex = 31;
			this.txt支払金額.TabStop = false;
			this.txt支払金額.Text = "49,800円";
			this.txt支払金額.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// lbl
			// 
			this.lbl.AutoSize = true;
			this.lbl.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.lbl.Location = new System.Drawing.Point(18, 161);
			this.lbl.Name = "lbl";
			this.lbl.Size = new System.Drawing.Size(52, 16);
			this.lbl.TabIndex = 32;
			this.lbl.Text = "Amount";
			// 
			// label8
			// 
			this.label8.AutoSize = true;
			this.label8.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.label8.Location = new System.Drawing.Point(16, 16);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(88, 16);
			this.label8.TabIndex = 30;
			this.label8.Text = "Product Name";
			// 
			// cbo製品内訳
			// 
			this.cbo製品内訳.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbo製品内訳.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.cbo製品内訳.Location = new System.Drawing.Point(152, 49);
			this.cbo製品内訳.Name = "cbo製品内訳";
			this.cbo製品内訳.Size = new System.Drawing.Size(235, 24);
			this.cbo製品内訳.TabIndex = 1;
			// 
			// lbl製品内訳
			// 
			this.lbl製品内訳.AutoSize = true;
			this.lbl製品内訳.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.lbl製品内訳.Location = new System.Drawing.Point(16, 56);
			this.lbl製品内訳.Name = "lbl製品内訳";
			this.lbl製品内訳.Size = new System.Drawing.Size(87, 16);
			this.lbl製品内訳.TabIndex = 24;
			this.lbl製品内訳.Text = "Product Detail";
			// 
			// btnRequest
			// 
			this.btnRequest.Font = new System.Drawing.Font("Tahoma", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.btnRequest.ForeColor = System.Drawing.SystemColors.HotTrack;
			this.btnRequest.Location = new System.Drawing.Point(432, 152);
			this.btnRequest.Name = "btnRequest";
			this.btnRequest.Size = new System.Drawing.Size(410, 44);
			this.btnRequest.TabIndex = 10;
			this.btnRequest.Text = "Buy now  (PayPal)";
			this.btnRequest.Click += new System.EventHandler(this.btnRequest_Click);
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.label3.Location = new System.Drawing.Point(431, 116);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(44, 16);
			this.label3.TabIndex = 17;
			this.label3.Text = "E-mail";
			// 
			// txt使用者コード
			// 
			this.txt使用者コード.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.txt使用者コード.Location = new System.Drawing.Point(553, 113);
			this.txt使用者コード.Name = "txt使用者コード";
			this.txt使用者コード.Size = new System.Drawing.Size(289, 23);
			this.txt使用者コード.TabIndex = 6;
			this.txt使用者コード.Text = "";
			// 
			// lblName
			// 
			this.lblName.AutoSize = true;
			this.lblName.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.lblName.Location = new System.Drawing.Point(408, 372);
			this.lblName.Name = "lblName";
			this.lblName.Size = new System.Drawing.Size(65, 16);
			this.lblName.TabIndex = 16;
			this.lblName.Text = "Full Name";
			this.lblName.Visible = false;
			// 
			// txt使用者名
			// 
			this.txt使用者名.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.txt使用者名.Location = new System.Drawing.Point(512, 364);
			this.txt使用者名.Name = "txt使用者名";
			this.txt使用者名.ReadOnly = true;
			this.txt使用者名.Size = new System.Drawing.Size(289, 23);
			this.txt使用者名.TabIndex = 40;
			this.txt使用者名.TabStop = false;
			this.txt使用者名.Text = "";
			this.txt使用者名.Visible = false;
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(4, 4);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(49, 50);
			this.pictureBox1.TabIndex = 45;
			this.pictureBox1.TabStop = false;
			// 
			// 閉じるボタン
			// 
			this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cmdCancel.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.cmdCancel.ForeColor = System.Drawing.Color.Black;
			this.cmdCancel.Location = new System.Drawing.Point(776, 488);
			this.cmdCancel.Name = "cmdCancel";
			this.cmdCancel.Size = new System.Drawing.Size(125, 47);
			this.cmdCancel.TabIndex = 46;
			this.cmdCancel.Text = "&Close";
			this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
			// 
			// cmdJumpPage
			// 
			this.cmdJumpPage.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.cmdJumpPage.ForeColor = System.Drawing.SystemColors.HotTrack;
			this.cmdJumpPage.Location = new System.Drawing.Point(248, 488);
			this.cmdJumpPage.Name = "cmdJumpPage";
			this.cmdJumpPage.Size = new System.Drawing.Size(186, 40);
			this.cmdJumpPage.TabIndex = 45;
			this.cmdJumpPage.Text = "Buy from WEB";
			this.cmdJumpPage.Visible = true;
			this.cmdJumpPage.Click += new System.EventHandler(this.cmdJumpPage_Click);
			// 
			// pnlRegist
			// 
			this.pnlRegist.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pnlRegist.Controls.Add(this.btnRegist);
			this.pnlRegist.Controls.Add(this.txtCD);
			this.pnlRegist.Controls.Add(this.label2);
			this.pnlRegist.Location = new System.Drawing.Point(24, 392);
			this.pnlRegist.Name = "pnlRegist";
			this.pnlRegist.Size = new System.Drawing.Size(728, 76);
			this.pnlRegist.TabIndex = 43;
			// 
			// btnRegist
			// 
			this.btnRegist.Font = new System.Drawing.Font("Tahoma", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.btnRegist.ForeColor = System.Drawing.SystemColors.HotTrack;
			this.btnRegist.Location = new System.Drawing.Point(520, 11);
			this.btnRegist.Name = "btnRegist";
			this.btnRegist.Size = new System.Drawing.Size(192, 46);
			this.btnRegist.TabIndex = 1;
			this.btnRegist.Text = "Register License";
			this.btnRegist.Click += new System.EventHandler(this.btnRegist_Click);
			// 
			// txtCD
			// 
			this.txtCD.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.txtCD.Location = new System.Drawing.Point(133, 20);
			this.txtCD.Name = "txtCD";
			this.txtCD.Size = new System.Drawing.Size(371, 27);
			this.txtCD.TabIndex = 0;
			this.txtCD.Text = "";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.BackColor = System.Drawing.Color.Transparent;
			this.label2.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.label2.Location = new System.Drawing.Point(18, 26);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(74, 16);
			this.label2.TabIndex = 11;
			this.label2.Text = "License Key";
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Tahoma", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.label1.Location = new System.Drawing.Point(59, 20);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(453, 30);
			this.label1.TabIndex = 41;
			this.label1.Text = "Buy product license or registration license";
			// 
			// btn問合せ
			// 
			this.btn問合せ.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btn問合せ.Font = new System.Drawing.Font("Tahoma", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.btn問合せ.ForeColor = System.Drawing.SystemColors.HotTrack;
			this.btn問合せ.Location = new System.Drawing.Point(24, 488);
			this.btn問合せ.Name = "btn問合せ";
			this.btn問合せ.Size = new System.Drawing.Size(208, 42);
			this.btn問合せ.TabIndex = 44;
			this.btn問合せ.Text = "Contact to Pelrira@Office";
			this.btn問合せ.Click += new System.EventHandler(this.btn問合せ_Click);
			// 
			// btn停止
			// 
			this.btn停止.Font = new System.Drawing.Font("メイリオ", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.btn停止.ForeColor = System.Drawing.SystemColors.HotTrack;
			this.btn停止.Location = new System.Drawing.Point(760, 392);
			this.btn停止.Name = "btn停止";
			this.btn停止.Size = new System.Drawing.Size(108, 72);
			this.btn停止.TabIndex = 48;
			this.btn停止.Text = "Stop License";
			this.btn停止.Click += new System.EventHandler(this.btn停止_Click);
			// 
			// cboサポート
			// 
			this.cboサポート.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboサポート.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.cboサポート.Items.AddRange(new object[] {
				"Free support",
				"Commercial support 3 years",
				"Commercial support 5 years"});
			this.cboサポート.Location = new System.Drawing.Point(152, 83);
			this.cboサポート.Name = "cboサポート";
			this.cboサポート.Size = new System.Drawing.Size(235, 24);
			this.cboサポート.TabIndex = 46;
			this.cboサポート.SelectedIndexChanged += new System.EventHandler(this.cboサポート_SelectedIndexChanged);
			// 
			// lblSupport
			// 
			this.lblSupport.AutoSize = true;
			this.lblSupport.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblSupport.Location = new System.Drawing.Point(18, 87);
			this.lblSupport.Name = "lblSupport";
			this.lblSupport.Size = new System.Drawing.Size(53, 16);
			this.lblSupport.TabIndex = 48;
			this.lblSupport.TabStop = true;
			this.lblSupport.Text = "Support";
			this.lblSupport.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblSupport_LinkClicked);
			//
			// frmLicense_en
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(8, 20);
			this.ClientSize = new System.Drawing.Size(920, 574);
			this.Controls.Add(this.btn停止);
			this.Controls.Add(this.btn問合せ);
			this.Controls.Add(this.txt説明);
			this.Controls.Add(this.pnlRequest);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.cmdCancel);
			this.Controls.Add(this.cmdJumpPage);
			this.Controls.Add(this.pnlRegist);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.lblName);
			this.Controls.Add(this.txt使用者名);
			this.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.Name = "frmLicense_en";
			this.Text = "Register your license key or Confirm your license key";
			this.Closed += new System.EventHandler(this.frmLicense_en_Closed);
			this.Load += new System.EventHandler(this.License_en_Load);
			this.pnlRequest.ResumeLayout(false);
			this.pnlRequest.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.txtライセンス数)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.pnlRegist.ResumeLayout(false);
			this.pnlRegist.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

    }
		#endregion

		public bool x判定()
		{
			// Public wrapper for _判定. Besides its result, the call refreshes HasLicense.
			return _判定();
		}

		/// <summary>
		/// Public entry for registering a key on the server and in the local file, without the
		/// dialog's message boxes for the result codes.
		/// </summary>
		public int x登録処理(string ライセンス番号)
		{
			return _登録処理(ライセンス番号);
		}

		public int x停止処理(string ライセンス番号)
		{
			return _停止処理(ライセンス番号);
		}
		
		/// <summary>
		/// Public entry for moving a registered key: it stops the key on the server, sets the file
		/// to 申請中 and sends a reissue mail.
		/// </summary>
		public int x移行処理(string ライセンス番号)
		{
			return _移行処理(ライセンス番号);
		}
		
		/// <summary>
		/// Public entry for the server stop check; 1 means valid or unknown, -202 means not found,
		/// -201 means stopped.
		/// </summary>
		public int xサーバ停止チェック(string ライセンス番号)
		{
			return _サーバ停止チェック(ライセンス番号);
		}
		
		public string xリース終了年月日
		{
			// Passed through from the current license handler; it reflects whichever instance
			// licenseInfo holds at the time of the call.
			get {return licenseInfo.xリース終了年月日;}
		}
		
		public string xバージョン
		{
			get {return licenseInfo.xバージョン;}
		}

		/// <summary>
		/// 登録済のライセンスがある場合はtrue
		/// </summary>
		public bool HasLicense
		{
			// Meaningful only after x判定 has run. The constructor runs it, and so does each server
			// step that rewrites the file.
			get { return _HasLicense; }
		}

		#region ライセンス判定

		//　ライセンスファイルと使用端末が有効ならtrue、登録済かどうかは_HasLicenseに設定
		private bool _判定()
		{
			// No file or a terminal mismatch returns false, and callers such as the constructor
			// stop. An unregistered but valid file returns true with _HasLicense false.
			if(!licenseInfo.xライセンス判定_ライセンスファイル有無())
			{
				_HasLicense = false;
				return false;
			}

			if(!licenseInfo.xライセンス判定_使用端末判定())
			{
				_HasLicense = false;
				return false;
			}

			// The match is on a prefix, so any state that begins with 登録済 counts as registered.
			if(licenseInfo.xライセンス判定_登録状態().Substring(0,3) != "登録済")
			{
				_HasLicense = false;
				return true;
			}

			_HasLicense = true;
			return true;
		}

		//　-1：ライセンスファイル無し　-101：使用端末不一致　0：未登録　1：登録済
		public int LicenseStatus()
		{
			// Makes the same three checks as _判定, in the same order, but returns a code instead of
			// setting _HasLicense.
			if(!licenseInfo.xライセンス判定_ライセンスファイル有無())
			{
				return -1;
			}

			if(!licenseInfo.xライセンス判定_使用端末判定())
			{
				return -101;
			}

			if(licenseInfo.xライセンス判定_登録状態().Substring(0,3) != "登録済")
			{
				return 0;
			}

			return 1;
		}

		public int LicenseServer()
		{
			// Checks the key stored in the license file, not the text in the key box.
			return _サーバ停止チェック(licenseInfo.xライセンス番号);
		}

		public string GetLicenseDate()
		{
			// Returns the stored start date unchanged; GetLicenseDateFromServer can overwrite it.
			return licenseInfo.xリース開始年月日;
		}

		//　サーバーの延長日から１年前をリース開始年月日として保存する
		public string GetLicenseDateFromServer()
		{
			// Reads 延長日 from the registered, unstopped row for the stored key and saves the date
			// twelve months earlier as the start date. A failed login, a failed query or no row
			// returns "" and leaves the file unchanged. The result of the save is not checked.
			clsRet wRet = new clsRet();
			clsClient wClient = null;

			wClient = new clsClient("PELRIRA");
			wRet = wClient.xForcibleLogin(clsClientInfo.xLoginUserID, clsClientInfo.xLoginPassword);
			if (wRet.xIsError)
			{
				return "";
			}

			StringBuilder wSQL = new StringBuilder();
			wSQL.Append("select 延長日 from TBLライセンス");
			wSQL.Append(" where ライセンス登録状態='登録済'");
			wSQL.Append("   and ライセンス停止年月日=''");
			wSQL.Append("   and 製品記号='" + licenseInfo.xライセンスID + "'");
			wSQL.Append("   and ライセンス番号='" + _EscapeSQL(licenseInfo.xライセンス番号) + "'");
			wRet = wClient.xGetData(wSQL.ToString());
			if (wRet.xIsError)
			{
				return "";
			}

			DataTable wResult = wRet.xGetDataTable(0);
			if (wResult.Rows.Count == 0)
			{
				return "";
			}

			string w延長日 = wResult.Rows[0][0].ToString();
			DateTime wDate = System.Convert.ToDateTime(w延長日);
			wDate = wDate.AddMonths(-12);
			// In a custom format, "/" becomes the current culture's date separator, so the saved
			// text follows the machine's culture.
			string wリース開始年月日 = wDate.ToString("yyyy/MM/dd");

			licenseInfo.xSetItem("リース開始年月日", wリース開始年月日);
			wRet = licenseInfo.xSave();

			return wリース開始年月日;
		}

		public void StopLicense()
		{
			licenseInfo.xライセンス登録状態 = "停止中";
		}

		#endregion	// ライセンス判定

		#region サーバー処理

		//　SQL文字列リテラル用に単一引用符をエスケープする
		private static string _EscapeSQL(string value)
		{
			// null becomes ""; every single quote is doubled, so "O'Neil" becomes "O''Neil" and
			// stays inside the literal.
			if (value == null)
			{
				return "";
			}
			return value.Replace("'", "''");
		}

		//　申請内容をサーバーに登録し、ローカルのライセンスファイルを申請中にする
		private bool _申請処理()
		{
			// Sends the purchase request: it writes the server request row, reads back its SEQ,
			// saves the inputs to the license file as 申請中, and queues a mail job. Only the mail
			// result is not checked; any earlier failure returns false before PayPal opens.
			clsRet wRet = new clsRet();
			StringBuilder wSQL = null;
			clsClient wClient = null;
			DateTime wNow = DateTime.Now;

			wClient = new clsClient("PELRIRA");
			wRet = wClient.xForcibleLogin(clsClientInfo.xLoginUserID, clsClientInfo.xLoginPassword);
			if (wRet.xIsError)
			{
				return false;
			}

			string w製品内訳     = cbo製品内訳.Text;
			string w法人名       = txt法人名.Text;
			string w使用者名     = txt使用者名.Text;
			string wFirstName    = txtFirstName.Text;
			string wLastName     = txtLastName.Text;
			string w使用者コード = txt使用者コード.Text;
			string wライセンス数 = txtライセンス数.Value.ToString();
			// The payer name is the full name and the purchase method is the hidden label's text;
			// quote, bill, delivery note, receipt and payment date are sent as empty strings.
			string w支払方法     = "PayPal";
			string w支払名義     = txt使用者名.Text;
			string w支払日       = "";
			string w支払金額     = get支払金額();
			string w見積書       = "";
			string w請求書       = "";
			string w納品書       = "";
			string w領収証       = "";
			string w購入方法     = txt送信内容.Text;
			string w割引率       = "";
			// The discount rate is "0.7" only while txt割引 is visible; otherwise it is sent empty.
			if (txt割引.Visible)
			{
				w割引率 = "0.7";
			}
			// Date plus millisecond time, together with the e-mail, are used afterwards to find
			// the SEQ of the row just written.
			string w申請年月日 = wNow.ToString("yyyy/MM/dd");
			string w申請時刻   = wNow.ToString("HH:mm:ss.fff");

			wSQL = new StringBuilder();
			// A caption without "Update" inserts a new row with 発行済区分 '0'. With "Update", the row
			// for this product and this terminal's stored serial is rewritten instead.
			if (btnRequest.Text.IndexOf("Update") == -1)
			{
				//　新規申請
				wSQL.Append("insert into TBLライセンス申請 ");
				wSQL.Append(" (  申請年月日,申請時刻,製品記号,製品名,製品内訳,サポート,使用者コード,使用者名,FirstName,LastName,申請ライセンス数,HDDシリアル,支払方法,支払名義,支払日,通貨,支払金額,法人名,見積書,納品書,請求書,領収証,購入方法,割引率,発行済区分)");
				wSQL.Append(" values(");
				wSQL.Append("'" + w申請年月日 + "',");
				wSQL.Append("'" + w申請時刻 + "',");
				wSQL.Append("'" + licenseInfo.xライセンスID + "',");
				wSQL.Append("'" + _EscapeSQL(txt製品名.Text) + "',");
				wSQL.Append("'" + _EscapeSQL(w製品内訳) + "',");
				wSQL.Append("'" + _EscapeSQL(cboサポート.Text) + "',");
				wSQL.Append("'" + _EscapeSQL(w使用者コード) + "',");
				wSQL.Append("'" + _EscapeSQL(w使用者名) + "',");
				wSQL.Append("'" + _EscapeSQL(wFirstName) + "',");
				wSQL.Append("'" + _EscapeSQL(wLastName) + "',");
				wSQL.Append("'" + _EscapeSQL(wライセンス数) + "',");
				wSQL.Append("'" + _EscapeSQL(_GetHDDシリアル()) + "',");
				wSQL.Append("'" + w支払方法 + "',");
				wSQL.Append("'" + _EscapeSQL(w支払名義) + "',");
				wSQL.Append("'" + w支払日 + "',");
				wSQL.Append("'USD',");
				wSQL.Append("'" + _EscapeSQL(w支払金額) + "',");
				wSQL.Append("'" + _EscapeSQL(w法人名) + "',");
				wSQL.Append("'" + w見積書 + "',");
				wSQL.Append("'" + w納品書 + "',");
				wSQL.Append("'" + w請求書 + "',");
				wSQL.Append("'" + w領収証 + "',");
				wSQL.Append("'" + _EscapeSQL(w購入方法) + "',");
				wSQL.Append("'" + w割引率 + "',");
				wSQL.Append("'0'");
				wSQL.Append(")");
			}
			else
			{
				//　訂正
				wSQL.Append("UPDATE TBLライセンス申請 ");
				wSQL.Append(" SET 申請年月日 = '" + w申請年月日 + "'");
				wSQL.Append(" , 申請時刻 = '" + w申請時刻 + "'");
				wSQL.Append(" , 製品記号 = '" + licenseInfo.xライセンスID + "'");
				wSQL.Append(" , 製品名 = '" + _EscapeSQL(txt製品名.Text) + "'");
				wSQL.Append(" , 製品内訳 = '" + _EscapeSQL(w製品内訳) + "'");
				wSQL.Append(" , サポート = '" + _EscapeSQL(cboサポート.Text) + "'");
				wSQL.Append(" , 使用者コード = '" + _EscapeSQL(w使用者コード) + "'");
				wSQL.Append(" , 使用者名 = '" + _EscapeSQL(w使用者名) + "'");
				wSQL.Append(" , FirstName = '" + _EscapeSQL(wFirstName) + "'");
				wSQL.Append(" , LastName = '" + _EscapeSQL(wLastName) + "'");
				wSQL.Append(" , 申請ライセンス数 = '" + _EscapeSQL(wライセンス数) + "'");
				wSQL.Append(" , 支払方法 = '" + w支払方法 + "'");
				wSQL.Append(" , 支払名義 = '" + _EscapeSQL(w支払名義) + "'");
				wSQL.Append(" , 支払日 = '" + w支払日 + "'");
				wSQL.Append(" , 通貨 = 'USD'");
				wSQL.Append(" , 支払金額 = '" + _EscapeSQL(w支払金額) + "'");
				wSQL.Append(" , 法人名 = '" + _EscapeSQL(w法人名) + "'");
				wSQL.Append(" , 見積書 = '" + w見積書 + "'");
				wSQL.Append(" , 納品書 = '" + w納品書 + "'");
				wSQL.Append(" , 請求書 = '" + w請求書 + "'");
				wSQL.Append(" , 領収証 = '" + w領収証 + "'");
				wSQL.Append(" , 購入方法 = '" + _EscapeSQL(w購入方法) + "'");
				wSQL.Append(" , 割引率 = '" + w割引率 + "'");
				wSQL.Append(" , 発行済区分 = '0'");
				wSQL.Append(" WHERE 製品記号 = '" + _EscapeSQL(myProductId) + "'");
				wSQL.Append(" AND HDDシリアル = '" + _EscapeSQL(_GetHDDシリアル()) + "'");
			}

			wRet = wClient.xExecuteSQL(wSQL.ToString());
			if (wRet.xIsError)
			{
				return false;
			}
			// When no row was affected, the method returns false before anything is saved locally,
			// so PayPal is not opened.
			if (wRet.xGetReturn("-- ResultCount") == "0")
			{
				return false;
			}

			//　登録した申請のSEQを取得
			string wSeqSQL = "SELECT SEQ FROM TBLライセンス申請 WHERE 申請年月日 = '" + w申請年月日
				+ "' AND 申請時刻 = '" + w申請時刻
				+ "' AND 使用者コード = '" + _EscapeSQL(w使用者コード) + "'";
			// When several rows match, the last one returned is taken as this request's SEQ.
			wRet = wClient.xGetData(wSeqSQL);
			DataTable wResult = wRet.xGetDataTable(0);
			seq = wResult.Rows[wResult.Rows.Count - 1][0].ToString();

			//　ローカルのライセンスファイルを申請中にする
			licenseInfo = new clsLicenseHandler(this.ProductId);
			x判定();
			licenseInfo.xライセンス登録状態 = "申請中";
			if (!string.IsNullOrEmpty(cbo製品内訳.Text))
			{
				licenseInfo.xSetItem("現在製品内訳", cbo製品内訳.Text);
			}
			if (!string.IsNullOrEmpty(cboサポート.Text))
			{
				licenseInfo.xSetItem("現在サポート", cboサポート.Text);
			}
			licenseInfo.xSetItem("法人名", w法人名);
			licenseInfo.xSetItem("使用者コード", w使用者コード);
			licenseInfo.xSetItem("使用者名", w使用者名);
			licenseInfo.xSetItem("FirstName", wFirstName);
			licenseInfo.xSetItem("LastName", wLastName);
			licenseInfo.xSetItem("支払方法", w支払方法);
			licenseInfo.xSetItem("支払名義", w支払名義);
			licenseInfo.xSetItem("支払日", w支払日);
			licenseInfo.xSetItem("ライセンス数", wライセンス数);
			licenseInfo.xSetItem("単価_en", my単価_.ToString());
			licenseInfo.xSetItem("サポート単価_3年_en", my単価3_.ToString());
			licenseInfo.xSetItem("サポート単価_5年_en", my単価5_.ToString());
			licenseInfo.xSetItem("割引", txt割引.Visible.ToString());
			licenseInfo.xSetItem("見積書", "false");
			licenseInfo.xSetItem("納品書", "false");
			licenseInfo.xSetItem("請求書", "false");
			licenseInfo.xSetItem("領収証", "false");
			wRet = licenseInfo.xSave();
			if (wRet.xIsError)
			{
				return false;
			}

			//　申請メールの送信
			StringBuilder wJob = new StringBuilder();
			// A comma-joined job record in fixed positions. Empty fields keep their slots, so
			// reordering or dropping a field changes the meaning of every later one.
			wJob.Append("申請,");
			wJob.Append(this.ProductId + ",");
			wJob.Append(txt製品名.Text + ",");
			wJob.Append(w製品内訳 + ",");
			wJob.Append(w使用者名 + ",");
			wJob.Append(w使用者コード + ",");
			wJob.Append(wライセンス数 + ",");
			wJob.Append(w支払方法 + ",");
			wJob.Append(w支払名義 + ",");
			wJob.Append(w支払日 + ",");
			wJob.Append(w支払金額 + ",");
			wJob.Append(",");
			wJob.Append(w法人名 + ",");
			wJob.Append(w見積書 + ",");
			wJob.Append(w納品書 + ",");
			wJob.Append(w請求書 + ",");
			wJob.Append(w領収証 + ",");
			wJob.Append(w購入方法 + ",");
			wJob.Append(w割引率 + ",");
			wJob.Append(",,,,");
			wJob.Append("USD,");
			wJob.Append(cboサポート.Text + ",");
			wClient.xExecuteJob("LicenseMail", wJob.ToString());

			return true;
		}

		//　-1：エラー　0：該当なし　1：登録完了
		private int _登録処理(string ライセンス番号)
		{
			clsRet wRet = new clsRet();
			StringBuilder wSQL = null;
			DateTime wNow = DateTime.Now;
			clsClient wClient = null;
			string wMessage = "";
			int wResultCode = -1;

			wClient = new clsClient("PELRIRA");
			wRet = wClient.xForcibleLogin(clsClientInfo.xLoginUserID, clsClientInfo.xLoginPassword);
			if (wRet.xIsError)
			{
				wMessage = "Failed to login.";
				MessageBox.Show(wMessage, "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				wRet.xSetError(wMessage);
				return wResultCode;
			}

			//　発行済のライセンスか確認
			wSQL = new StringBuilder();
			wSQL.Append("select * from TBLライセンス");
			wSQL.Append(" where ライセンス登録状態='発行済'");
			wSQL.Append("   and ライセンス停止年月日=''");
			// Only a row in the issued state, with an empty stop date and for this product, can be
			// registered.
			wSQL.Append("   and 製品記号='" + licenseInfo.xライセンスID + "'");
			wSQL.Append("   and ライセンス番号='" + _EscapeSQL(ライセンス番号) + "'");
			wRet = wClient.xGetData(wSQL.ToString());
			if (wRet.xIsError)
			{
				wMessage = "License error occured.";
				wMessage = wMessage + System.Environment.NewLine + wRet.xGetMessage();
				MessageBox.Show(wMessage, "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				wRet.xSetError(wMessage);
				return wResultCode;
			}

			DataTable wResult = wRet.xGetDataTable(0);
			if (wResult.Rows.Count == 0)
			{
				wMessage = "This License is stop or nothing.";
				MessageBox.Show(wMessage, "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				wRet.xSetError(wMessage);
				return wResultCode;
			}

			//　ライセンスを登録済にする
			wSQL = new StringBuilder();
			wSQL.Append("update TBLライセンス set ");
			wSQL.Append("ライセンス登録状態='登録済',");
			wSQL.Append("ライセンス登録年月日='" + wNow.ToString("yyyy/MM/dd") + "'");
			wSQL.Append(" where ライセンス登録状態='発行済'");
			wSQL.Append("   and ライセンス停止年月日=''");
			wSQL.Append("   and 製品記号='" + licenseInfo.xライセンスID + "'");
			wSQL.Append("   and ライセンス番号='" + _EscapeSQL(ライセンス番号) + "'");
			wRet = wClient.xExecuteSQL(wSQL.ToString());
			if (wRet.xIsError)
			{
				wMessage = "Failed to Update Table of license.";
				wMessage = wMessage + System.Environment.NewLine + wSQL.ToString();
				MessageBox.Show(wMessage, "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				wRet.xSetError(wMessage);
				return wResultCode;
			}
			// Another caller may have registered the key between the select and this update,
			// leaving zero rows changed; this returns 0.
			if (wRet.xGetReturn("-- ResultCount") == "0")
			{
				wResultCode = 0;
				return wResultCode;
			}

			//　申請側に使用端末を記録
			wSQL = new StringBuilder();
			// Records this terminal's stored serial on the request row for the key. Zero rows only
			// sets the code to 0 and execution continues, and the code becomes 1 once the local
			// save succeeds.
			wSQL.Append("update TBLライセンス申請 set ");
			wSQL.Append("HDDシリアル = '" + _EscapeSQL(_GetHDDシリアル()) + "'");
			wSQL.Append(" where ライセンス番号='" + _EscapeSQL(ライセンス番号) + "'");
			wRet = wClient.xExecuteSQL(wSQL.ToString());
			if (wRet.xIsError)
			{
				wMessage = "Failed to Update Table of request license.";
				wMessage = wMessage + System.Environment.NewLine + wSQL.ToString();
				MessageBox.Show(wMessage, "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				wRet.xSetError(wMessage);
				return wResultCode;
			}
			if (wRet.xGetReturn("-- ResultCount") == "0")
			{
				wResultCode = 0;
			}

			//　ローカルのライセンスファイルを登録済にする
			licenseInfo = new clsLicenseHandler(this.ProductId);
			x判定();
			licenseInfo.xライセンス登録状態 = "登録済";
			licenseInfo.xライセンス番号 = ライセンス番号;
			licenseInfo.xリース開始年月日 = wNow.ToString("yyyy/MM/dd");
			// "9" is a literal in a custom format, so this always yields 9999 and 99 parts, joined
			// with the culture's date separator, as a no-end marker.
			licenseInfo.xリース終了年月日 = wNow.ToString("9999/99/99");
			wRet = licenseInfo.xSave();
			if (wRet.xIsError)
			{
				wMessage = "Failed to update local license file.";
				wMessage = wMessage + System.Environment.NewLine + "ライセンス番号：" + ライセンス番号;
				MessageBox.Show(wMessage, "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				wRet.xSetError(wMessage);
				return wResultCode;
			}

			wResultCode = 1;
			return wResultCode;
		}

		//　-1：エラー　0：該当なし　1：停止完了
		private int _停止処理(string ライセンス番号)
		{
			// Returns -1 for a failed login, a failed query, no registered and unstopped row, or a
			// failed update or save. Returns 0 when the stop update changed no row. Returns 1
			// after the server stop date is set and the file is saved as 申請中.
			clsRet wRet = new clsRet();
			StringBuilder wSQL = null;
			DateTime wNow = DateTime.Now;
			clsClient wClient = null;
			string wMessage = "";
			int wResultCode = -1;

			wClient = new clsClient("PELRIRA");
			wRet = wClient.xForcibleLogin(clsClientInfo.xLoginUserID, clsClientInfo.xLoginPassword);
			if (wRet.xIsError)
			{
				return wResultCode;
			}

			//　登録済のライセンスか確認
			wSQL = new StringBuilder();
			wSQL.Append("select * from TBLライセンス");
			wSQL.Append(" where ライセンス登録状態='登録済'");
			wSQL.Append("   and ライセンス停止年月日=''");
			wSQL.Append("   and 製品記号='" + licenseInfo.xライセンスID + "'");
			wSQL.Append("   and ライセンス番号='" + _EscapeSQL(ライセンス番号) + "'");
			wRet = wClient.xGetData(wSQL.ToString());
			if (wRet.xIsError)
			{
				wMessage = "License Error occured.";
				wMessage = wMessage + System.Environment.NewLine + wRet.xGetMessage();
				MessageBox.Show(wMessage, "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				wRet.xSetError(wMessage);
				return wResultCode;
			}

			DataTable wResult = wRet.xGetDataTable(0);
			if (wResult.Rows.Count == 0)
			{
				wMessage = "License Error occured.";
				MessageBox.Show(wMessage, "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				wRet.xSetError(wMessage);
				return wResultCode;
			}

			//　停止年月日を設定
			wSQL = new StringBuilder();
			wSQL.Append("update TBLライセンス set ");
			wSQL.Append("ライセンス停止年月日='" + wNow.ToString("yyyy/MM/dd") + "'");
			wSQL.Append(" where ライセンス登録状態='登録済'");
			wSQL.Append("   and 製品記号='" + licenseInfo.xライセンスID + "'");
			wSQL.Append("   and ライセンス番号='" + _EscapeSQL(ライセンス番号) + "'");
			wRet = wClient.xExecuteSQL(wSQL.ToString());
			if (wRet.xIsError)
			{
				return wResultCode;
			}
			if (wRet.xGetReturn("-- ResultCount") == "0")
			{
				wResultCode = 0;
				return wResultCode;
			}

			licenseInfo = new clsLicenseHandler(this.ProductId);
			x判定();
			licenseInfo.xライセンス登録状態 = "申請中";
			licenseInfo.xライセンス番号 = ライセンス番号;
			licenseInfo.xリース開始年月日 = wNow.ToString("yyyy/MM/dd");
			// The local lease now ends six months from today. AddMonths clamps to the last day of
			// the target month when the day does not exist there.
			licenseInfo.xリース終了年月日 = wNow.AddMonths(6).ToString("yyyy/MM/dd");
			wRet = licenseInfo.xSave();
			if (wRet.xIsError)
			{
				return wResultCode;
			}

			wResultCode = 1;
			return wResultCode;
		}

		//　1：有効（または確認不可）　-202：該当なし　-201：停止済
		private int _サーバ停止チェック(string ライセンス番号)
		{
			// Returns 1 when the server cannot be reached or queried, so being offline counts as
			// valid. Returns -202 when no row has the key, and -201 when the first row has a stop
			// date.
			clsRet wRet = new clsRet();
			StringBuilder wSQL = null;
			clsClient wClient = null;

			wClient = new clsClient("PELRIRA");
			wRet = wClient.xForcibleLogin(clsClientInfo.xLoginUserID, clsClientInfo.xLoginPassword);
			if (wRet.xIsError)
			{
				return 1;
			}

			wSQL = new StringBuilder();
			wSQL.Append("select * from TBLライセンス");
			wSQL.Append(" where 製品記号='" + licenseInfo.xライセンスID + "'");
			wSQL.Append("   and ライセンス番号='" + _EscapeSQL(ライセンス番号) + "'");
			wRet = wClient.xGetData(wSQL.ToString());
			if (wRet.xIsError)
			{
				return 1;
			}

			DataTable wResult = wRet.xGetDataTable(0);
			if (wResult.Rows.Count == 0)
			{
				return -202;
			}

			// Only the first returned row is examined; a DBNull or empty stop date means the key
			// is active.
			if (wResult.Rows[0]["ライセンス停止年月日"] == DBNull.Value
				|| wResult.Rows[0]["ライセンス停止年月日"].ToString() == "")
			{
				return 1;
			}

			return -201;
		}

		//　-1：エラー　0：該当なし　1：移行完了（再発行依頼メール送信）
		private int _移行処理(string ライセンス番号)
		{
			// Follows the same server and local steps as _停止処理, with the same 0 and -1 cases.
			// After a successful save, it sends a 再発行依頼 job built like the request job, but with
			// "JPY" in the currency slot.
			clsRet wRet = new clsRet();
			StringBuilder wSQL = null;
			DateTime wNow = DateTime.Now;
			clsClient wClient = null;
			string wMessage = "";
			int wResultCode = -1;

			wClient = new clsClient("PELRIRA");
			wRet = wClient.xForcibleLogin(clsClientInfo.xLoginUserID, clsClientInfo.xLoginPassword);
			if (wRet.xIsError)
			{
				return wResultCode;
			}

			//　登録済のライセンスか確認
			wSQL = new StringBuilder();
			wSQL.Append("select * from TBLライセンス");
			wSQL.Append(" where ライセンス登録状態='登録済'");
			wSQL.Append("   and ライセンス停止年月日=''");
			wSQL.Append("   and 製品記号='" + licenseInfo.xライセンスID + "'");
			wSQL.Append("   and ライセンス番号='" + _EscapeSQL(ライセンス番号) + "'");
			wRet = wClient.xGetData(wSQL.ToString());
			if (wRet.xIsError)
			{
				wMessage = "ライセンスキーの正当性検査中にエラーが発生しました！";
				wMessage = wMessage + System.Environment.NewLine + wRet.xGetMessage();
				MessageBox.Show(wMessage, "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				wRet.xSetError(wMessage);
				return wResultCode;
			}

			DataTable wResult = wRet.xGetDataTable(0);
			if (wResult.Rows.Count == 0)
			{
				wMessage = "ライセンスキーの正当性検査中にエラーが発生しました！";
				MessageBox.Show(wMessage, "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				wRet.xSetError(wMessage);
				return wResultCode;
			}

			//　停止年月日を設定
			wSQL = new StringBuilder();
			wSQL.Append("update TBLライセンス set ");
			wSQL.Append("ライセンス停止年月日='" + wNow.ToString("yyyy/MM/dd") + "'");
			wSQL.Append(" where ライセンス登録状態='登録済'");
			wSQL.Append("   and 製品記号='" + licenseInfo.xライセンスID + "'");
			wSQL.Append("   and ライセンス番号='" + _EscapeSQL(ライセンス番号) + "'");
			wRet = wClient.xExecuteSQL(wSQL.ToString());
			if (wRet.xIsError)
			{
				return wResultCode;
			}
			if (wRet.xGetReturn("-- ResultCount") == "0")
			{
				wResultCode = 0;
				return wResultCode;
			}

			licenseInfo = new clsLicenseHandler(this.ProductId);
			x判定();
			licenseInfo.xライセンス登録状態 = "申請中";
			licenseInfo.xライセンス番号 = ライセンス番号;
			licenseInfo.xリース開始年月日 = wNow.ToString("yyyy/MM/dd");
			licenseInfo.xリース終了年月日 = wNow.AddMonths(6).ToString("yyyy/MM/dd");
			wRet = licenseInfo.xSave();
			if (wRet.xIsError)
			{
				return wResultCode;
			}

			// The code is set before the mail job is queued, and the job's result does not change
			// it.
			wResultCode = 1;

			string w製品内訳     = cbo製品内訳.Text;
			string w法人名       = txt法人名.Text;
			string w使用者名     = txt使用者名.Text;
			string w使用者コード = txt使用者コード.Text;
			string wライセンス数 = txtライセンス数.Value.ToString();
			string w支払方法     = "PayPal";
			string w支払名義     = txt使用者名.Text;
			string w支払日       = "";
			string w支払金額     = get支払金額();
			string w見積書       = "";
			string w請求書       = "";
			string w納品書       = "";
			string w領収証       = "";
			string w購入方法     = txt送信内容.Text;
			string w割引率       = "";
			if (txt割引.Visible)
			{
				w割引率 = "0.7";
			}

			//　再発行依頼メールの送信
			StringBuilder wJob = new StringBuilder();
			wJob.Append("再発行依頼,");
			wJob.Append(this.ProductId + ",");
			wJob.Append(txt製品名.Text + ",");
			wJob.Append(w製品内訳 + ",");
			wJob.Append(w使用者名 + ",");
			wJob.Append(w使用者コード + ",");
			wJob.Append(wライセンス数 + ",");
			wJob.Append(w支払方法 + ",");
			wJob.Append(w支払名義 + ",");
			wJob.Append(w支払日 + ",");
			wJob.Append(w支払金額 + ",");
			wJob.Append(",");
			wJob.Append(w法人名 + ",");
			wJob.Append(w見積書 + ",");
			wJob.Append(w納品書 + ",");
			wJob.Append(w請求書 + ",");
			wJob.Append(w領収証 + ",");
			wJob.Append(w購入方法 + ",");
			wJob.Append(w割引率 + ",");
			wJob.Append(",,,,");
			wJob.Append("JPY,");
			wJob.Append(cboサポート.Text + ",");
			wClient.xExecuteJob("LicenseMail", wJob.ToString());

			return wResultCode;
		}

		#endregion	// サーバー処理

		#region 使用端末情報

		//　ライセンスファイルに記録された端末がこの端末か確認
		private bool _HDDシリアル番号チェック()
		{
			// Decrypts the LambdaKey stored in the license file and compares it with the system
			// drive's volume serial; any difference gives false.
			bool wResult = false;
			string wKey = "";

			wKey = licenseInfo.xGetItem("LambdaKey");
			if (clsCrypt.xDecrypt(wKey) != _GetVolumeSerialNumber())
			{
				wResult = false;
				return wResult;
			}

			wResult = true;
			return wResult;
		}

		private string _GetHDDシリアル()
		{
			// Decrypted LambdaKey from the license file. This value, not the WMI disk serial, is
			// the HDDシリアル sent with requests and registrations, and it is matched when a request
			// is corrected.
			string wSerial = "";
			string wKey = "";

			wKey = licenseInfo.xGetItem("LambdaKey");
			wSerial = clsCrypt.xDecrypt(wKey);
			return wSerial;
		}

		//　システムドライブのボリュームシリアル番号を取得
		private string _GetVolumeSerialNumber()
		{
			string wSerial = "";
			// SystemDrive gives a value such as "C:", which selects the Win32_LogicalDisk
			// instance. Its VolumeSerialNumber property is returned as text, or "" when the
			// property is not present.
			string wDrive = System.Environment.GetEnvironmentVariable("SystemDrive");

			ManagementObject wDisk = new ManagementObject("Win32_LogicalDisk.DeviceID=\"" + wDrive + "\"");
			foreach (PropertyData wProperty in wDisk.Properties)
			{
				if (wProperty.Name == "VolumeSerialNumber")
				{
					wSerial = wProperty.Value.ToString();
					break;
				}
			}

			return wSerial;
		}

		#endregion	// 使用端末情報

    public void JumpCreditKaiC()
    {
    }

	}	// end of public class frmLicense
}	// end of namespace Pelrira.Util
