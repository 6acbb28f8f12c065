/*
 * Supplies the user-facing text for a license tool in Japanese or English, plus a MAUI value
 * converter that negates booleans. Every text property and method in Localization picks its branch
 * by reading IsJapanese on each call, so one flag governs the language of everything read from
 * that object afterwards. The static Instance gives the app one shared object whose flag can be
 * changed. The class raises no change notifications, so the new language only appears in text read
 * after the flag changes.
 */
using System;
using System.Globalization;
using Microsoft.Maui.Controls;

namespace Pelrira.License.Models
{
    /// <summary>
    /// Bindings use this to show or enable one control when a boolean is false. Only bool values
    /// are negated; anything else, null included, is returned as is, so a binding to a non-boolean
    /// source still yields its original value.
    /// </summary>
    public class InvertBoolConverter : IValueConverter
    {
        public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
            => value is bool b ? !b : value;
        /// <summary>
        /// Negation is its own inverse, so the reverse direction repeats Convert exactly, and a
        /// round trip gives back the original bool.
        /// </summary>
        public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
            => value is bool b ? !b : value;
    }

    /// <summary>
    /// Every member except IsJapanese and Instance is computed on each read and caches nothing.
    /// </summary>
    public class Localization
    {
        /// <summary>
        /// Defaults to true, so a freshly built object, Instance included, gives Japanese text
        /// until this is set to false.
        /// </summary>
        public bool IsJapanese { get; set; } = true;

        /// <summary>
        /// Created once when the type is first used and shared by every caller. Setting IsJapanese
        /// here switches the language for all readers of Instance, while a separately constructed
        /// Localization keeps its own flag.
        /// </summary>
        public static Localization Instance { get; } = new Localization();

        /// <summary>
        /// Both branches return the same title, so the title never changes with the language.
        /// </summary>
        public string AppTitle => IsJapanese ? "Pelrira License" : "Pelrira License";
        public string SectionStatus => IsJapanese ? "ライセンス状態" : "License Status";
        public string SectionRegister => IsJapanese ? "ライセンス登録" : "License Registration";
        public string SectionRequest => IsJapanese ? "ご購入申込・販売案内要請" : "Purchase / License Request";
        public string SectionMigration => IsJapanese ? "PC移行" : "PC Migration";
        public string SectionSystemInfo => IsJapanese ? "システム情報" : "System Info";

        /// <summary>
        /// These four status labels map to the four DescriptionTrial, DescriptionPending,
        /// DescriptionLicensed and DescriptionStopped texts near the end of the class.
        /// </summary>
        public string StatusTrial => IsJapanese ? "試用版" : "Trial";
        public string StatusPending => IsJapanese ? "申請中" : "Application Pending";
        public string StatusLicensed => IsJapanese ? "登録済" : "Licensed";
        public string StatusStopped => IsJapanese ? "ライセンスPC間移行のためライセンスが停止されています" : "License stopped for PC migration";

        public string LblProduct => IsJapanese ? "製品:" : "Product:";
        public string LblProductName => IsJapanese ? "製品名:" : "Product Name:";
        public string LblStatus => IsJapanese ? "状態:" : "Status:";
        public string LblLicenseNumber => IsJapanese ? "ライセンス番号:" : "License Number:";
        public string LblEmail => IsJapanese ? "メール:" : "Email:";
        public string LblLicenseKey => IsJapanese ? "ライセンスキー:" : "License Key:";
        public string BtnRegister => IsJapanese ? "ライセンス登録" : "Register License";
        public string MsgKeyEmpty => IsJapanese ? "ライセンスキーを入力してください。" : "Enter your license key.";
        /// <summary>
        /// The English text holds an embedded newline, so it renders on two lines, while the
        /// Japanese text stays on one.
        /// </summary>
        public string MsgKeyRegistered => IsJapanese ? "ライセンスキーは登録済みです。ありがとうございます。" : "Your license key has been registered successfully.\nThank you. :-)";
        public string MsgKeyInvalid => IsJapanese ? "入力された ライセンスキー が無効です。" : "The entered license key is not valid.";
        public string MsgKeyAlreadyRegistered => IsJapanese ? "このライセンスキーは既に登録されています。" : "This license key has already been registered.";
        public string MsgKeyStopped => IsJapanese
            ? "このライセンスキーは停止されています。\nPC移行の場合は、新しいライセンスキーがメールで届きます。"
            : "This license key has been stopped.\nFor PC migration, a new license key will be sent by email.";

        public string LblUserName => IsJapanese ? "利用者名:" : "User Name:";
        public string LblUserEmail => IsJapanese ? "メールアドレス:" : "E-mail:";
        public string LblCorporateName => IsJapanese ? "法人名(法人の場合):" : "Company (optional):";
        public string LblSupport => IsJapanese ? "サポート:" : "Support:";
        public string LblLicenseCount => IsJapanese ? "ライセンス数:" : "License Count:";
        public string LblPaymentMethod => IsJapanese ? "お支払方法" : "Payment Method";
        public string LblPaymentAddress => IsJapanese ? "お支払(振込)名義:" : "Billing Name:";
        public string LblPaymentDate => IsJapanese ? "お支払(振込)日:" : "Payment Date:";
        public string LblDocuments => IsJapanese ? "必要書類" : "Required Documents";
        public string LblAmount => IsJapanese ? "お支払(振込)金額:" : "Amount:";
        public string LblDiscount => IsJapanese ? "割引:" : "Discount:";
        public string LblPartnerDocNumber => IsJapanese ? "書類番号:" : "Document No.:";
        public string LblDocumentDate => IsJapanese ? "書類日付:" : "Document Date:";
        public string LblProductSub => IsJapanese ? "製品内訳:" : "Product Detail:";

        public string SupportFree => IsJapanese ? "無料サポート" : "Free support";
        /// <summary>
        /// In C#, the doubled backslash becomes one backslash character, so the Japanese label
        /// shows a backslash followed by the amount, and the English label shows no amount at all.
        /// </summary>
        public string Support3Year => IsJapanese ? "有料サポート 3年 (\\7,000)" : "Commercial support 3 years";
        public string Support5Year => IsJapanese ? "有料サポート 5年 (\\10,000)" : "Commercial support 5 years";
        public string PayBank => IsJapanese ? "銀行振込" : "Bank Transfer";
        public string PayPostal => IsJapanese ? "郵便振替" : "Postal Transfer";
        public string PayCredit => IsJapanese ? "クレジットカード決済" : "Credit Card Payment";
        public string PayInvoiceCorporate => IsJapanese ? "納品後支払(法人のお客様のみ)" : "Post-delivery Payment (Corporate only)";

        public string DocEstimate => IsJapanese ? "見積書" : "Estimate";
        public string DocDelivery => IsJapanese ? "納品書" : "Delivery Note";
        public string DocInvoice => IsJapanese ? "請求書" : "Invoice";
        public string DocReceipt => IsJapanese ? "領収証" : "Receipt";

        public string BtnRequestBank => IsJapanese ? "送金連絡・製品(ライセンス)送付依頼" : "Payment Notice & License Request";
        public string BtnRequestCredit => IsJapanese ? "クレジットカード決済・製品(ライセンス)送付依頼" : "Buy now (Credit Card)";
        public string BtnRequestInvoice => IsJapanese ? "納品後支払での購入希望" : "Post-delivery Payment Purchase Request";
        public string BtnRequestDefault => IsJapanese ? "ご購入申込" : "Buy now";
        /// <summary>
        /// The leading space and dash let this text read as a suffix when it is appended to another
        /// button label rather than shown alone.
        /// </summary>
        public string BtnRequestCorrection => IsJapanese ? " - 修正" : " - Correct";
        public string BtnRequest => IsJapanese ? "販売案内要請" : "Submit Request";
        public string BtnRequestUpdate => IsJapanese ? "販売案内要請 (更新)" : "Buy now - Update";

        /// <summary>
        /// The two languages differ in meaning here: the Japanese label asks for migration to
        /// another PC, while the English label only says that the license is stopped.
        /// </summary>
        public string BtnMigration => IsJapanese ? "ライセンスの別PC移行を依頼する" : "Stop License";
        public string BtnMigrationWarning => IsJapanese
            ? "現在のライセンスは停止されますのでご注意ください。\nこの先このPCでは、本製品がご利用いただけなくなります。"
            : "Warning: The license on this PC will be stopped.\nYou will not be able to use this product on this PC after migration.";

        public string BtnWebPurchase => IsJapanese ? "WEB画面のご購入" : "Buy from WEB";
        public string BtnPelriraOffice => IsJapanese ? "Pelrira@Office へ問合せ" : "Contact to Pelrira@Office";
        public string BtnClose => IsJapanese ? "閉じる" : "Close";
        /// <summary>
        /// This is the only text with no language branch; "OK" is returned for both settings.
        /// </summary>
        public string MsgOk => "OK";
        public string MsgYes => IsJapanese ? "はい" : "Yes";
        public string MsgNo => IsJapanese ? "いいえ" : "No";
        public string MsgResult => IsJapanese ? "結果" : "Result";
        public string MsgConfirm => IsJapanese ? "確認" : "Confirm";
        public string MsgError => IsJapanese ? "エラー" : "Error";
        public string MsgNameRequired => IsJapanese ? "利用者名を入力してください" : "User name is required";
        public string MsgEmailRequired => IsJapanese ? "メールアドレスを入力してください" : "Email address is required";
        public string MsgEmailInvalid => IsJapanese ? "メールアドレスの形式が不正です" : "Invalid email format";
        /// <summary>
        /// Names three payment methods, matching PayBank, PayPostal and PayCredit, but not
        /// PayInvoiceCorporate.
        /// </summary>
        public string MsgAddressRequired => IsJapanese
            ? "銀行振込・郵便振替・クレジットカードの場合は支払名義を入力してください"
            : "Billing name is required for bank transfer, postal transfer, or credit card payment";
        public string MsgRequestSent => IsJapanese
            ? "ご購入申込を送信しました。ライセンスキーをお待ちください。"
            : "Purchase request has been submitted. Please wait for your license key.";
        public string MsgRequestFailed => IsJapanese ? "送信に失敗しました" : "Request failed";
        /// <summary>
        /// The English text is identical to BtnMigrationWarning; the Japanese text differs from it
        /// only in verb form.
        /// </summary>
        public string MsgMigrationConfirm => IsJapanese
            ? "現在のライセンスは停止しますのでご注意ください。\nこの先このPCでは、本製品がご利用いただけなくなります。"
            : "Warning: The license on this PC will be stopped.\nYou will not be able to use this product on this PC after migration.";
        public string MsgMigrationDone => IsJapanese
            ? "ライセンスを停止し、ライセンスのPC間移行依頼を行いました。\n移行先でお使いいただく新しいライセンスキーを再発行させていただきますので、しばらくお待ちください。"
            : "License has been stopped. PC migration has been requested.\nA new license key will be reissued. Please wait.";
        public string MsgConnectionError => IsJapanese ? "サーバーに接続できません" : "Cannot connect to server";
        public string MsgProductNotFound => IsJapanese ? "製品情報が見つかりません" : "Product info not found";
        /// <summary>
        /// Both languages show the command-line usage, with the product code as the single
        /// argument.
        /// </summary>
        public string MsgNoProduct => IsJapanese
            ? "製品記号が指定されていません。\n起動方法: Pelrira.License.exe [製品記号]"
            : "No product code specified.\nUsage: Pelrira.License.exe [ProductCode]";
        public string MsgOffline => IsJapanese
            ? "サーバーに接続できません。\nオフライン環境でご利用の場合は info@vendor.example までご連絡ください。\nオフライン登録用アプリケーションをご案内いたします。"
            : "Cannot connect to server.\nFor offline use, please contact info@vendor.example.\nWe will provide the offline registration application.";
        public string MsgPendingStatus => IsJapanese
            ? "現在、ご購入申請中です。ライセンスキーがメールで届きます。"
            : "Purchase request is pending. License key will be sent by email.";
        public string Licensed => IsJapanese ? "ライセンスキーは登録済みです。制限なくご利用いただけます。" : "Your license key has been registered.\nThank you. :-)";

        public string BtnContinuedUse => IsJapanese ? "継続利用" : "Renew License";
        public string BtnContinuedUseRequest => IsJapanese ? "継続利用依頼" : "Request Renewal";
        public string BtnContinuedUseActivate => IsJapanese ? "継続利用する" : "Activate Renewal";
        public string MsgContinuedUseNotFound => IsJapanese ? "このライセンスは、発行されていないか停止中です。" : "This license has not been issued or is stopped.";
        /// <summary>
        /// Unlike the properties, this method takes the date as an already formatted string and
        /// inserts it as given. A null argument becomes an empty string under C# string
        /// concatenation, leaving the sentence ending with no date.
        /// </summary>
        public string MsgContinuedUseNotYet(string date) => IsJapanese
            ? "まだ、ご利用期日は来ておりません。\n\nご利用期日は、" + date + "です"
            : "The usage period has not expired yet.\n\nYour license is valid until " + date;
        /// <summary>
        /// The Japanese text offers three choices (Yes for credit card, No for other methods,
        /// Cancel to skip the site), while the English text mentions only Yes and No, though both
        /// describe the same prompt.
        /// </summary>
        public string MsgContinuedUseExpired => IsJapanese
            ? "継続利用ライセンスをご購入いただいておりません。\n\n継続利用ライセンス購入サイトを表示しますか？\n\nクレジットカードで購入を希望される方は「はい」\nそれ以外の方法で購入を希望される方は「いいえ」\n今購入サイトを表示しない場合は「キャンセル」\nをクリックしてください。"
            : "Continued use license has not been purchased.\n\nWould you like to open the purchase site?\n\nClick 'Yes' for credit card, 'No' for other methods.";
        /// <summary>
        /// Like MsgContinuedUseNotYet, this formats nothing itself; the caller must pass the end
        /// date text, which is placed just before the closing phrase in both languages.
        /// </summary>
        public string MsgContinuedUseActivated(string date) => IsJapanese
            ? "今日から１年間ご利用いただけるようになりました。" + date + "までご利用いただけます。"
            : "You can now use the product for one year. Valid until " + date + ".";

        /// <summary>
        /// Each Description* text adds the explanation for one of the Status* states. Each uses
        /// "\n" for its line breaks, which show only where the displaying control keeps newlines.
        /// </summary>
        public string DescriptionTrial => IsJapanese
            ? "下記フォームからご購入申込ができます。お申込後、ライセンスキーをメールでお送りします。\nライセンスキーが届きましたら、下部の「ライセンス登録」欄に入力して登録してください。"
            : "You can submit a purchase request using the form below. A license key will be sent to your email.\nOnce you receive the key, enter it in the \"License Registration\" section at the bottom.";
        public string DescriptionPending => IsJapanese
            ? "現在ご購入申請中です。\n弊社よりライセンスキーをメール送付いたします。ライセンスキーを入力後「ライセンス登録」ボタンをクリックしてください。\n内容を修正する場合は「ご購入申込」ボタンを押してください。"
            : "Purchase request is pending.\nA license key will be sent to your email. Enter the key and click \"Register\" to activate.\nClick the purchase button to modify your request.";
        public string DescriptionLicensed => IsJapanese
            ? "ライセンスキーは登録済みです。\nありがとうございます。m(_ _)m"
            : "License key is registered.\nThank you.";
        /// <summary>
        /// Tells the user to use the same purchase form as in the trial state, so a stopped license
        /// leads back to a new purchase request.
        /// </summary>
        public string DescriptionStopped => IsJapanese
            ? "ライセンスが停止されています。\nご購入をご希望の場合、下記の各項目に入力して「ご購入申込」ボタンをクリックしてください。"
            : "License is stopped.\nTo purchase a new license, fill in the form below and click the purchase button.";
    }
}
