/*
 * These classes are the model that XmlSerializer turns into dump.xml, using their public fields
 * and properties. Dump is the root: it holds the version attribute, the admin, the server, the
 * resellers and the webspaces. A webspace is a Domain, which extends Site. Its DomainPhosting
 * nests further Site entries under sites. A list or array field becomes a wrapper element named
 * after the field. The items inside it are named after their type, as in resellers/Reseller or
 * restrictedDomain/RestrictedDomain. A null reference field writes no element, while an empty list
 * still writes its empty wrapper.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using psadumpschema.Types;

namespace psadumpschema
{
    /// <summary>
    /// Root of the dump XML.
    /// </summary>
    [XmlRoot("dump")]
    public class Dump
    {
        /// <summary>
        /// Written as an attribute of the root element rather than as a child element. The tests
        /// expect "12.0" here.
        /// </summary>
        [XmlAttribute]
        public string version;
        public Admin admin;
        public Server server;
        /// <summary>
        /// Both lists start empty, so the resellers and webspaces wrappers appear even when nothing
        /// is added to them.
        /// </summary>
        public List<Reseller> resellers = new List<Reseller>();
        public List<Domain> webspaces = new List<Domain>();
    }

    public class Preferences
    {
        public Descriptions descriptions;
    }

    public class Admin
    {
        public string id;
        public Preferences preferences;
    }

    public class Server
    {
        public RestrictedDomains restrictedDomains;
        public MailSettings mailSettings;
        public IisAppPoolGlobalSettings iisAppPoolGlobalSettings;
        public List<DbServer> dbServers;
        /// <summary>
        /// Carries ready-made XML as it is. The tests find its content at embeddedData/data/note.
        /// </summary>
        public XmlElement embeddedData;
    }

    public class MailSettings
    {
        public List<NameValueElement> outgoingMessages;
    }

    /// <summary>
    /// Has no members. The server test expects no such element, so in those dumps the field stays
    /// null and is left out.
    /// </summary>
    public class IisAppPoolGlobalSettings
    {
    }

    public class DbServer
    {
        public string id;
        public List<NameValueElement> parameters;
    }

    public class RestrictedDomains
    {
        /// <summary>
        /// Written as restrictedDomain with one RestrictedDomain child per entry, each holding a
        /// name.
        /// </summary>
        public RestrictedDomain[] restrictedDomain;
    }

    public class RestrictedDomain
    {
        /// <summary>
        /// XmlSerializer needs a parameterless constructor next to the one that takes a name.
        /// </summary>
        public RestrictedDomain()
        {
        }

        public RestrictedDomain(string name)
        {
            this.name = name;
        }

        public string name;
    }

    public class Reseller
    {
        public string id;
        public string name;
        /// <summary>
        /// Lists of plain names, written as string items under clients and domains in list order.
        /// </summary>
        public List<string> clients;
        public List<string> domains;
        public ResellerPreferences preferences;
    }

    public class ResellerPreferences : Preferences
    {
    }

    /// <summary>
    /// Base of Domain and the type of each nested site. Nested sites come out as sites/site/Site
    /// because of the array field in Sites.
    /// </summary>
    public class Site
    {
        public string id;
        public string name;
        public string ascName;
        public Preferences preferences;
        public DomainPhosting phosting;
        public Mailsystem mailsystem;
        public Databases databases;
        public XmlElement embeddedData;
    }

    public class Domain : Site
    {
        /// <summary>
        /// WordPress instances at webspace level, kept apart from those under phosting.
        /// </summary>
        public WpInstances wpInstances;
    }

    public class Phosting
    {
        /// <summary>
        /// A CBoolean goes out as the text true or false.
        /// </summary>
        public CBoolean errdocs;
        public PhostingPreferences preferences;
        public Applications applications;
        public WpInstances wpInstances;
        /// <summary>
        /// One Cid per content item, such as the vhosts archive and the error_docs archive.
        /// </summary>
        public List<Cid> content;
        /// <summary>
        /// Stays null, and so absent, for a site without these settings.
        /// </summary>
        public DynamicIpSecurity dynamicIpSecurity;
    }

    public class DomainPhosting : Phosting
    {
        public Sites sites;
    }

    public class Sites
    {
        /// <summary>
        /// Each entry is written as a Site element inside the site wrapper.
        /// </summary>
        public Site[] site;
    }

    public class PhostingPreferences
    {
        public SysUser sysuser;
    }

    public class SysUser
    {
        public string name;
        public Password password;
    }

    public class Password
    {
        public PasswordType? type;
        public string Value;
    }

    public enum PasswordType
    {
        plain,
        encrypted
    }

    public class Applications
    {
        public SappInstalled[] sappInstalled;
    }

    public class SappInstalled
    {
        public string name;
        /// <summary>
        /// Filled only for an application that is linked to a WordPress instance; otherwise it is
        /// null and omitted.
        /// </summary>
        public WpInstance wordPressInstance;
        public Database[] database;
    }

    public class WpInstances
    {
        public List<WpInstance> wordPressInstance;
    }

    public class WpInstance
    {
        public string path;
        public string isIgnored;
        /// <summary>
        /// Written as a property wrapper of NameValueElement items, so the wrapper's text is the
        /// items' values joined together.
        /// </summary>
        public List<NameValueElement> property;
    }

    public class NameValueElement
    {
        /// <summary>
        /// Parameterless constructor needed by XmlSerializer.
        /// </summary>
        public NameValueElement()
        {
        }

        public NameValueElement(string name, string value)
        {
            this.name = name;
            this.value = value;
        }

        /// <summary>
        /// The name goes out as an attribute and the value as element text, giving an element such
        /// as NameValueElement with a name attribute and a text body.
        /// </summary>
        [XmlAttribute]
        public string name;
        [XmlText]
        public string value;
    }

    public class Descriptions
    {
        public List<Description> description;
    }

    public class Description
    {
        public Description()
        {
        }

        public Description(string text)
        {
            this.text = text;
        }

        /// <summary>
        /// Both attributes and the text are set per description. The tests join them as
        /// objectName/objectType/text.
        /// </summary>
        [XmlAttribute]
        public string objectName;
        [XmlAttribute]
        public string objectType;
        [XmlText]
        public string text;
    }

    public class Databases
    {
        public Database[] database;
        public DbUsers dbusers;
    }

    public class DbUsers
    {
        public List<DbUser> dbuser;
    }

    public class Database
    {
        public string id;
        public string name;
        public List<DbUser> dbuser;
    }

    public class DbUser
    {
        public string id;
        public string name;
        /// <summary>
        /// Host patterns, one string element each.
        /// </summary>
        public List<string> acl;
        public List<RuleItem> remoteAccessRules;
    }

    public class RuleItem
    {
        public AccessTypeEntity accessType;
        public CIpAddress ipAddress;
        public string ipSubnetMask;
    }

    public class Mailsystem
    {
        public List<MailUser> mailuser;
        public MailsystemPreferences preferences;
    }

    public class MailsystemPreferences
    {
        public List<NameValueElement> outgoingMessages;
    }

    public class MailUser
    {
        public string id;
        public string name;
        public string userGuid;
        public CBoolean cpAccessDefault;
        public MailUserPreferences preferences;
    }

    public class MailUserPreferences : Preferences
    {
        public List<NameValueElement> outgoingMessages;
    }

    public class DynamicIpSecurity
    {
        /// <summary>
        /// Written as elements in declared order. The tests expect the five values in exactly this
        /// sequence.
        /// </summary>
        public CBoolean DenyByConcurrentRequests { get; set; }
        public uint MaxConcurrentRequests { get; set; }
        public CBoolean DenyByRequestRate { get; set; }
        public uint MaxRequests { get; set; }
        public uint RequestInterval { get; set; }
    }

    public class Cid
    {
        /// <summary>
        /// Written as the enum member name, so error_docs appears as that text.
        /// </summary>
        public CidType type;
        public string path;
        public string file;
    }

    public enum CidType
    {
        vhosts,
        error_docs
    }
}
