/*
 * Biometric sign-in: Authenticate returns nothing, so its outcome comes through the object from
 * getTouchIDCallBackInstance. The other members create, read, update or delete one stored username
 * and password.
 */
using RalriVio.Models;

namespace RalriVio.Interfaces
{
    public interface ITouchID
    {
        bool IsTouchIDAvailable();
        void Authenticate();

        TouchIDCallBack getTouchIDCallBackInstance();

        bool IsSecAccountCreated();
        void createSecAccount(string username, string password);
        string getSecAccountCreds_Username();
        string getSecAccountCreds_Password();
        void updateSecAccount(string newusername, string newpassword);
        void deleteSecAccount();
    }
}
