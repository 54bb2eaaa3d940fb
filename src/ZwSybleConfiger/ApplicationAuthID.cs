/*
 * Holds a public and a private token string, which RequireAuthorization in ConfigManager passes on
 * to the active device. The constructor sets both, and either can be replaced later.
 */
namespace ZwSybleConfiger
{
    public class ApplicationAuthID
    {
        public ApplicationAuthID(string pub, string pri)
        {
            m_public = pub;
            m_private = pri;
        }

        public string PublicToken
        {
            get
            {
                return m_public;
            }
            set
            {
                m_public = value;
            }
        }

        public string PrivateToken
        {
            get
            {
                return m_private;
            }
            set
            {
                m_private = value;
            }
        }
        private string m_public;
        private string m_private;
    }
}
