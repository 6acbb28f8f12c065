/*
 * Shows a read-only dialog of offline authentication steps, filling the %1 and %2 placeholders of
 * its resource text from the constructor's two arguments.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace Pelrira.License{
	/// <summary>
	/// オフライン認証手順
	/// </summary>
	public class FormOffline:Form {
		private TextBox txtMsg;
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// オフライン認証手順
		/// </summary>
		public FormOffline(string para1,string para2) {
			InitializeComponent();
			txtMsg.Text=txtMsg.Text.Replace("%1", para1);
			txtMsg.Text = txtMsg.Text.Replace("%2", para2);
			// Places the caret at the start with nothing selected, so the text is not shown
			// highlighted.
			txtMsg.Select(0, 0);
		}

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region コンポーネント デザイナで生成されたコード

		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormOffline));
			this.txtMsg = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// txtMsg
			// 
			this.txtMsg.BackColor = System.Drawing.Color.Cornsilk;
			this.txtMsg.Dock = System.Windows.Forms.DockStyle.Fill;
			this.txtMsg.Location = new System.Drawing.Point(0, 0);
			this.txtMsg.Multiline = true;
			this.txtMsg.Name = "txtMsg";
			this.txtMsg.ReadOnly = true;
			this.txtMsg.Size = new System.Drawing.Size(822, 506);
			this.txtMsg.TabIndex = 0;
			this.txtMsg.Text = resources.GetString("txtMsg.Text");
			// 
			// FormOffline
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(10F, 24F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(822, 506);
			this.Controls.Add(this.txtMsg);
			this.Font = new System.Drawing.Font("メイリオ", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.Margin = new System.Windows.Forms.Padding(5, 6, 5, 6);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormOffline";
			this.Text = "オフライン認証手順";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
