/*
 * Adds a site's vhost directory and, when phosting.errdocs is true, its error_docs directory to
 * the dump content. In deferred content mode both are only registered for remote transfer without
 * credentials. Otherwise they are added directly with the system user's name and password, and the
 * domain name is recorded with the vhost path and vhosts content id in the static s_domainVhost.
 */
using System;
using System.IO;
using psadumpschema;
using psadumpschema.Types;
using psadumpagent;
using psa101dumpagent;
using psa9dumpagent;
using psa111dumpagent;

namespace psa120dumpagent
{
    public class VHostContentBuilder: psa111dumpagent.VHostContentBuilder
    {
        public VHostContentBuilder(PsaDumpagent dumpAgent) :
            base(dumpAgent)
        {}

        public override void AddDomainVhost(Site domain, Phosting phosting, string vhostPath)
        {
            // These empty values remain when the hosting has no system user.
            string user = "";
            string password = "";
            GetSysuserNameAndPassword(phosting, ref user, ref password);

            string[] vhostExcl = this.getDomainVhostExcludes();
           
            if (m_dumpEnv.Params.m_deferredContentMode)
            {
                AddDirectoryToContentRemote(phosting, CidType.vhosts, vhostPath, null, vhostExcl);

                if (phosting.errdocs != null && phosting.errdocs.Value)
                    AddDirectoryToContentRemote(
                                phosting, CidType.error_docs, Path.Combine(vhostPath, "error_docs"), null, null);
            }
            else
            {
                AddDirectoryToContent(
                        phosting, CidType.vhosts, vhostPath, phosting, "user-data", null, vhostExcl, user, password);

                try
                {
                    // s_domainVhost is static, so entries from earlier sites share it with this
                    // one.
                    s_domainVhost.Add(domain.name, new VHostContentBuilder.DomainContent(
                                        vhostPath, GetCidByType(phosting, CidType.vhosts)));
                }
                catch (ArgumentException)
                {
                    // When Add throws ArgumentException, such as for a domain name already
                    // present, it is only logged and the dump continues.
                    m_dumpEnv.addDebug($"Directory '{vhostPath}' already added to domain Vhosts");
                }

                if (phosting.errdocs != null && phosting.errdocs.Value)
                {
                    AddDirectoryToContent(
                            phosting, CidType.error_docs, Path.Combine(vhostPath, "error_docs"), phosting, "error_docs", null, null, user, password);
                }
            }
        }

        protected override string[] getDomainVhostExcludes()
        {
            // error_docs is excluded from the vhost content because it is added separately as its
            // own error_docs content.
            return new[] {".plesk", "logs", "error_docs"};
        }

        protected void GetSysuserNameAndPassword(Phosting phosting, ref string user, ref string password)
        {
            SysUser sysUser = phosting.preferences.sysuser;
            if (sysUser != null)
            {
                user = sysUser.name;
                // Encrypted passwords are decrypted through the panel factory, while other types
                // are used as stored.
                password = 
                    sysUser.password.type.Value == PasswordType.encrypted ?
                        PsaFactory.Psafactory.psa.DecryptPassword(sysUser.password.Value) :
                        sysUser.password.Value;
            }
        }
    }
}
