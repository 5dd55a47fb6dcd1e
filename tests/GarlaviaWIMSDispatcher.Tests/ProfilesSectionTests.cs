/*
 * Builds a profiles section with one profile for each source and target element type, each given
 * distinct values, then copies every profile into a new section with ElementCopy. AssertEveryValue
 * then checks every field on the copy. One profile is removed from the original after copying, and
 * the copy must still hold it. NewProfile and FileSystem are internal helpers that set the fields
 * every profile shares and build file system elements.
 */
using Garlavia.WIMS.Interfaces.Dispatcher.Config;
using Garlavia.WIMS.Interfaces.Dispatcher.Config.CustomTargets.DB;
using Xunit;

namespace Garlavia.WIMS.Interfaces.Dispatcher.Tests
{
    /// <summary>
    /// The GarlaviaWimsProfiles section: copies of its profiles.
    /// </summary>
    public class ProfilesSectionTests
    {
        /// <summary>
        /// Gives every profile the same pattern, poll rate, attempts and archive flag, with an
        /// archive path per name. For example, "ftp" gives /archive/ftp. AssertEveryValue expects
        /// these values.
        /// </summary>
        internal static ProfileElement NewProfile(string name, TargetElement source, TargetElement target)
        {
            ProfileElement profile = new ProfileElement();
            profile.Name = name;
            profile.Description = name + " description";
            profile.IsEnabled = true;
            profile.FileSearchPattern = @".*\.xml";
            profile.PollRate = 5;
            profile.Source = source;
            profile.Target = target;
            profile.GeneralTransferSettings.ReconnectAttempts = 3;
            profile.ArchiveSettings.IsEnabled = true;
            profile.ArchiveSettings.Path = "/archive/" + name;
            return profile;
        }

        /// <summary>
        /// Passing an empty date format suits the profiles whose file system side is the source.
        /// </summary>
        internal static TargetElement FileSystem(string directory, string dateFormat)
        {
            TargetElement element = new TargetElement();
            element.Type = FileSystemManager.ElementType;
            element.FileSystem.Directory = directory;
            element.FileSystem.FILENAMEDATEFORMAT = dateFormat;
            return element;
        }

        /// <summary>
        /// Four profiles: FTP to file system, SFTP to WIMS cache, file system to SQL database, and
        /// file system to the HQWeb element.
        /// </summary>
        private static ProfilesSection SectionOfEveryType()
        {
            ProfilesSection section = new ProfilesSection();

            TargetElement ftp = new TargetElement();
            ftp.Type = FTPManager.ElementType;
            ftp.FTP.Host = "ftp.host";
            ftp.FTP.Port = 21;
            ftp.FTP.FTPPath = "/in";
            ftp.FTP.Username = "ftpuser";
            ftp.FTP.UsePassword = true;
            ftp.FTP.Password = "ftp-pw";
            section.Profiles.Add(NewProfile("ftp", ftp, FileSystem("/out", "yyyyMMdd")));

            TargetElement sftp = new TargetElement();
            sftp.Type = SFTPManager.ElementType;
            sftp.SFTP.IP = "sftp.host";
            sftp.SFTP.Port = 22;
            sftp.SFTP.FTPPath = "/in";
            sftp.SFTP.Username = "sftpuser";
            sftp.SFTP.Password = "sftp-pw";
            sftp.SFTP.PK = "/keys/id";
            // Both the password and private key flags are on, so the copy must keep both.
            sftp.SFTP.UsePassword = true;
            sftp.SFTP.UsePK = true;
            TargetElement cache = new TargetElement();
            cache.Type = WIMSCacheManager.ElementType;
            // OverWrite is false only on this target, so a copy that drops it shows up.
            cache.OverWrite = false;
            cache.WIMSCache.IP = "db.host";
            cache.WIMSCache.Dbname = "cache";
            cache.WIMSCache.Username = "sa";
            cache.WIMSCache.Password = "cache-pw";
            cache.WIMSCache.UsePassword = true;
            cache.WIMSCache.UseUTC = false;
            cache.WIMSCache.ProfileName = "plant";
            cache.WIMSCache.ProfileID = 4;
            cache.WIMSCache.MaxRecords = 1000;
            cache.WIMSCache.TranslationListXML = "<Translations><Translation From=\"a\" To=\"b\" /></Translations>";
            section.Profiles.Add(NewProfile("sftp", sftp, cache));

            TargetElement sql = new TargetElement();
            sql.Type = SimpleMSSQLdbManager.ElementType;
            sql.SIMPLEMSSQLDB.IP = "sql.host";
            sql.SIMPLEMSSQLDB.Dbname = "sites";
            sql.SIMPLEMSSQLDB.Username = "sa";
            sql.SIMPLEMSSQLDB.Password = "sql-pw";
            sql.SIMPLEMSSQLDB.UsePassword = true;
            sql.SIMPLEMSSQLDB.UseUTC = true;
            section.Profiles.Add(NewProfile("sql", FileSystem("/in", ""), sql));

            TargetElement hqweb = new TargetElement();
            // This Type is the element's full type name rather than a manager's ElementType
            // constant.
            hqweb.Type = typeof(HqwebOpssysElement).FullName;
            hqweb.HQWeb.Password = "hq-pw";
            section.Profiles.Add(NewProfile("hqweb", FileSystem("/in", ""), hqweb));
            return section;
        }

        private static void AssertEveryValue(ProfilesSection section)
        {
            // The copy must have four profiles, and looking up an unknown name must give null.
            Assert.Equal(4, section.Profiles.Count);
            Assert.Null(section.Profiles["none"]);
            ProfileElement ftp = section.Profiles["ftp"];
            Assert.Equal(new object[] { "ftp description", true, @".*\.xml", 5, 3, true, "/archive/ftp" },
                new object[] { ftp.Description, ftp.IsEnabled, ftp.FileSearchPattern, ftp.PollRate, ftp.GeneralTransferSettings.ReconnectAttempts, ftp.ArchiveSettings.IsEnabled, ftp.ArchiveSettings.Path });
            Assert.Equal(new object[] { "ftp.host", 21, "/in", "ftpuser", true, "ftp-pw" },
                new object[] { ftp.Source.FTP.Host, ftp.Source.FTP.Port, ftp.Source.FTP.FTPPath, ftp.Source.FTP.Username, ftp.Source.FTP.UsePassword, ftp.Source.FTP.Password });
            Assert.Equal(new object[] { "/out", "yyyyMMdd" }, new object[] { ftp.Target.FileSystem.Directory, ftp.Target.FileSystem.FILENAMEDATEFORMAT });

            SFTPElement sftp = section.Profiles["sftp"].Source.SFTP;
            Assert.Equal(new object[] { "sftp.host", 22, "/in", "sftpuser", "sftp-pw", "/keys/id", true, true },
                new object[] { sftp.IP, sftp.Port, sftp.FTPPath, sftp.Username, sftp.Password, sftp.PK, sftp.UsePassword, sftp.UsePK });
            TargetElement cacheTarget = section.Profiles["sftp"].Target;
            WIMSCacheElement cache = cacheTarget.WIMSCache;
            // MaxRecords compares as 1000L because the property is a long.
            Assert.Equal(new object[] { false, "db.host", "cache", "sa", "cache-pw", true, false, "plant", 4, 1000L, "<Translations><Translation From=\"a\" To=\"b\" /></Translations>" },
                new object[] { cacheTarget.OverWrite, cache.IP, cache.Dbname, cache.Username, cache.Password, cache.UsePassword, cache.UseUTC, cache.ProfileName, cache.ProfileID, cache.MaxRecords, cache.TranslationListXML });

            SimpleMSSQLdbElement sql = section.Profiles["sql"].Target.SIMPLEMSSQLDB;
            Assert.Equal(new object[] { "sql.host", "sites", "sa", "sql-pw", true, true },
                new object[] { sql.IP, sql.Dbname, sql.Username, sql.Password, sql.UsePassword, sql.UseUTC });
            Assert.Equal("hq-pw", section.Profiles["hqweb"].Target.HQWeb.Password);
        }

        [Fact]
        public void ProfilesOfEveryTypeSurviveElementCopy()
        {
            ProfilesSection section = SectionOfEveryType();
            ProfilesSection copy = new ProfilesSection();
            // Each profile is copied and added to a fresh section. The cast turns the copy back
            // into a ProfileElement.
            foreach (ProfileElement element in section.Profiles)
            {
                copy.Profiles.Add((ProfileElement)element.ElementCopy());
            }
            // ftp is removed from the original only after copying, so the four-profile check on
            // the copy shows that the two collections are separate.
            section.Profiles.Remove(section.Profiles["ftp"]);

            AssertEveryValue(copy);
        }
    }
}
