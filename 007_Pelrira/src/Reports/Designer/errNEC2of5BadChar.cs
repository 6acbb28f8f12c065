/*
 * An exception for non-digit input to the NEC 2 of 5 barcode; each constructor picks the Japanese
 * or English message from PelriraC.Lang when the exception is built.
 */
using System;

namespace Pelrira.Reports.Designer{
#region "errNEC2of5BadChar class"
public class errNEC2of5BadChar:ApplicationException{
    private const string msgJp1="Pelrira.Reports.NEC2of5 :\n数字以外の文字が使用されました。\n使用できる文字は数字のみです。";
    private const string msgEn1="Pelrira.Reports.NEC2of5 :\nNon-numeric characters were used.\nCharacters can use numbers only.";
    public errNEC2of5BadChar():base((PelriraC.Lang==PelriraC.enmLang.Ja)? msgJp1 : msgEn1){
    }
    public errNEC2of5BadChar(Exception innerException):base((PelriraC.Lang==PelriraC.enmLang.Ja)? msgJp1 : msgEn1,innerException){}
}
#endregion
}
