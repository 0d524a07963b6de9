using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

[Serializable]
[GeneratedCode("wsdl", "4.0.30319.17929")]
[XmlType(Namespace = "http://alvador.com/BatchService/2006/12")]
public enum BatchReleaseState
{
    NotFound = 0,
    Received = 1,
    InProcess = 2,
    Error = 3,
    Released = 4,
}

[Serializable]
[GeneratedCode("wsdl", "4.0.30319.17929")]
[XmlType(Namespace = "http://alvador.com/BatchService/2006/12")]
public enum CredentialType
{
    Unknown = 0,
    Windows = 1,
    Forms = 2,
    Claims = 3,
}
