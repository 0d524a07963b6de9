using DRAROLIO.Communication.Authentication;

namespace DRAROLIO.Communication.Contracts.Authentication
{
    /// <summary>
    /// The value a client shows the host when it connects.
    /// </summary>
    public interface IClientAuthenticationValueGetter
    {
        string GetAuthorizationCode();
    }

    /// <summary>
    /// Decides which clients the host serves.
    /// </summary>
    public interface IHostAuthenticator
    {
        void AddHostTicket(AuthenticationValues fullTicket);
        HostGeneratedTicket GenerateHostTicket();
        bool ValidateValue(string token);
    }
}

namespace DRAROLIO.Communication.Authentication
{
    public class AuthenticationValues
    {
    }

    public class HostGeneratedTicket
    {
    }
}

namespace DRAROLIO.Communication.Encryption
{
    /// <summary>
    /// Asymmetric encryption of the messages; the WebSocket pipelines here send them plain.
    /// </summary>
    public class RSAAsymetricCryptography
    {
    }
}
