using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace Pelrira.License.AppServer
{
    /// <summary>
    /// SOAP client proxy of the application server's clsAppServer web service (one operation, xPost:
    /// a serialised request packet in, a serialised clsRet out). The server itself is not part of this
    /// program; its address comes from LambdaClient.conf through clsClientInfo.
    /// </summary>
    [WebServiceBinding(Name = "clsAppServerSoap", Namespace = "http://tempuri.org/")]
    public class clsAppServer : SoapHttpClientProtocol
    {
        [SoapDocumentMethod("http://tempuri.org/xPost", RequestNamespace = "http://tempuri.org/",
            ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal,
            ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement(DataType = "base64Binary")]
        public byte[] xPost([XmlElement(DataType = "base64Binary")] byte[] Args)
        {
            object[] results = this.Invoke("xPost", new object[] { Args });
            return (byte[])results[0];
        }
    }
}
