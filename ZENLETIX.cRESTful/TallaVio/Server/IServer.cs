/*
 * Lets the registrar notify a server once component registration has settled.
 */
namespace TallaVio.Server
{
    public interface IServer
    {
        void RegistrationProcessComplete();
    }
}
