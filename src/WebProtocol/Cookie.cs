namespace WebProtocol
{
    /// <summary>
    /// The login cookie ("auth=..."): the login answers set it, and WebServerManagerInstance sends it
    /// with every request, since the consume and play requests carry no other identity.
    /// </summary>
    public class Cookie
    {
        private static Cookie _instance = null;
        private string _cookie = string.Empty;

        public static Cookie Instance()
        {
            if (_instance == null)
                _instance = new Cookie();
            return _instance;
        }

        public void SetCookie(string cookie)
        {
            _cookie = cookie == null ? string.Empty : cookie.Trim();
        }

        public void ClearCookie()
        {
            _cookie = string.Empty;
        }

        public string GetCookie()
        {
            return _cookie;
        }
    }
}
