/*
 * Keeps a per-user XML profile in memory and writes it back on demand. The constructor loads
 * Profile.xml from the user's folder under AppData when the user name is non-empty and the file
 * exists; otherwise it starts from an empty Profile root. Sections are elements found or created
 * by key, and each section holds one value element. Changes stay in memory until SaveUserProfile
 * writes the whole tree back to the same path.
 */
using System;
using System.Xml.Linq;
using System.Xml.XPath;
using System.IO;

namespace Elredor.NavegaDoc.Utils
{
    public class UserProfile
    {
        private XElement _profileData;
        private string _profileUser;
        public UserProfile(String user)
        {
            _profileData = loadProfile(user);
            _profileUser = user;
        }

        public void UpdateUserProfileSection(string key, XElement value)
        { 
            // Get or create requested section
            XElement section = getSection(key);
            // Clearing first keeps a single value per section, so the new element replaces the old
            // one instead of being appended after it.
            section.RemoveNodes();

            // Add value element (XML tree structure) on the container element
            section.Add(value);
        }

        public XElement GetUserProfileSectionValue(String key)
        {
            // Get the requested section value (XML tree structure)

            XElement section = getSection(key);
            XElement value = (XElement)section.FirstNode;

            // Only the first child node is taken as the value; an empty section gets a new element
            // named after the key, which is then returned.
            if (value == null)
            {
                value = new XElement(key);
                section.Add(value);
            }

            return value;

        }

        public bool SaveUserProfile()
        {
            string userpath = getPath(_profileUser);
            _profileData.Save(userpath);
            // The result is true whenever the method returns; a failing write surfaces as an
            // exception, not false.
            return true;
        }
        private XElement getSection(string id)
        {
            // Get or create requested section

            XElement section = _profileData.XPathSelectElement(String.Format(".//{0}", id));
            if (section == null)
            {
                // A missing section is appended directly under the root, and the key must be a
                // valid XML element name for the parse to succeed.
                section = XElement.Parse(String.Format("<{0}/>", id));
                _profileData.Add(section);
            }

            return section;

        }
        private string getPath(String user)
        {
            // Obtain the system profile path

            string userpath = string.Empty;
            if (!String.IsNullOrEmpty(user))
            {
                // For user "u1" this gives "%AppData%//Elredor//NavegaDoc//u1", and the folder is
                // created even when the path is only needed for loading.
                string folderUser = String.Format("{0}//Elredor//NavegaDoc//{1}", Environment.GetEnvironmentVariable("AppData"), user);
                if (!Directory.Exists(folderUser))
                {
                    Directory.CreateDirectory(folderUser);
                }

                userpath = String.Format(@"{0}//Profile.xml", folderUser);
            }
            return userpath;
        }
        private XElement loadProfile(String user)
        {
            // Load the user profile

            XElement profile = null;
            string userpath = getPath(user);
            // An empty user yields an empty path, so nothing is read and a fresh root is used.
            if (!String.IsNullOrEmpty(userpath) && File.Exists(userpath))
            {
                profile = XElement.Load(userpath);
            }
            else
            {  // Create if not exists
                profile = new XElement("Profile");
            }

            return profile;
        }
    }

}
