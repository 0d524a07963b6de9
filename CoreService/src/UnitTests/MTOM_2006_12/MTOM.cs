namespace CoreService.UnitTests.MTOM_2006_12
{
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.17929")]
    [System.Web.Services.WebServiceBindingAttribute(Name = "MTOMSoap", Namespace = "http://alvador.com/MTOM/2006/12")]
    public interface IMTOMSoap
    {
        [System.Web.Services.WebMethodAttribute()]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://alvador.com/MTOM/2006/12/Ping", RequestNamespace = "http://alvador.com/MTOM/2006/12", ResponseNamespace = "http://alvador.com/MTOM/2006/12", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        void Ping();

        [System.Web.Services.WebMethodAttribute()]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://alvador.com/MTOM/2006/12/AppendChunk", RequestNamespace="http://alvador.com/MTOM/2006/12", ResponseNamespace="http://alvador.com/MTOM/2006/12", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        void AppendChunk(string FileName, [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")] byte[] buffer, long Offset, int BytesRead);

        [System.Web.Services.WebMethodAttribute()]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://alvador.com/MTOM/2006/12/DownloadChunk", RequestNamespace="http://alvador.com/MTOM/2006/12", ResponseNamespace="http://alvador.com/MTOM/2006/12", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        byte[] DownloadChunk(string FileName, long Offset, int BufferSize);

        [System.Web.Services.WebMethodAttribute()]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://alvador.com/MTOM/2006/12/GetFileSize", RequestNamespace="http://alvador.com/MTOM/2006/12", ResponseNamespace="http://alvador.com/MTOM/2006/12", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        long GetFileSize(string FileName);

        [System.Web.Services.WebMethodAttribute()]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://alvador.com/MTOM/2006/12/GetFilesList", RequestNamespace="http://alvador.com/MTOM/2006/12", ResponseNamespace="http://alvador.com/MTOM/2006/12", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        string[] GetFilesList();

        [System.Web.Services.WebMethodAttribute()]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://alvador.com/MTOM/2006/12/CheckFileHash", RequestNamespace="http://alvador.com/MTOM/2006/12", ResponseNamespace="http://alvador.com/MTOM/2006/12", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        string CheckFileHash(string FileName);
    }
}
