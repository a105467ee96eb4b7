/*
 * Gives static access to the default AuthManager instance.
 */
using ObdaRa.Shared.License.Authorization;
using System.Windows.Forms;

namespace ObdaRa.Shared.License.Authorization
{
    static class AuthMgr
    {
        static public AuthManager Instance { get { return AuthManager.Default; } }
    }
}
