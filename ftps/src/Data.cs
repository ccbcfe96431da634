using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Reflection;

namespace ftps
{
    public class ftpuser
    {
        public static bool compactframework = false;
        public static String serverroot = null;
        public static long equivalencethreshold = 102400;
        public static String configpath = "";

        public String username, password, realpassword, home, prefix;
        public bool clearprefix = false, forceprefix, createpath, overwrite, removeCanonFolders, log, authenticated, directorylistings;
        public renamer properties;
        /// <summary>
        /// This constructor creates any user (but anonymous).  It expects that the setServerRoot() method has been called
        /// at some point in the past to initialize serverroot.  It reads the configuration file username.usr, and somehow
        /// imports all the fields.
        /// </summary>
        /// <param name="username_in">This is the username of the user to pull information about.</param>
        /// <param name="password_in">This is the password of the user to validate against.</param>
        public ftpuser(String username_in, String password_in)
        {
            properties = null;
            String psfix = "";
            bool prefix_found = false;
            username = username_in;
            password = password_in;
            home = "";
            prefix = "";
            createpath = false;
            overwrite = false;
            removeCanonFolders = false;
            log = false;
            authenticated = false;
            directorylistings = false;

            if (username_in.IndexOf("/") != -1)
            {
                username = username_in.Substring(0, username_in.IndexOf("/"));
                psfix = username_in.Substring(username_in.IndexOf("/") + 1).Replace("/", "_").Replace("\\", "_").Replace("..", "_").Replace(":", "_");
            }

            if (username_in.ToLower() == "anonymous")
            {
                setAnonymous(password_in);
            }

            if (!authenticated)
            {
                if (username.IndexOfAny(new char[] { '\\', ':' }) != -1 || !File.Exists(configpath + username + ".usr"))
                {
                    authenticated = false;
                    return;
                }

                FileStream sr;
                try
                {
                    sr = new FileStream(configpath + username + ".usr", FileMode.Open, FileAccess.Read);
                }
                catch
                {
                    authenticated = false;
                    return;
                }
                String buf = "";
                int ch;
                try
                {
                    do
                    {
                        buf = "";
                        while ((ch = sr.ReadByte()) != '\n' && ch != -1)
                        {
                            if (ch != '\r')
                            {
                                buf += (char)ch;
                            }
                        }
                        buf.Trim();
                        if (buf.StartsWith("password="))
                        {
                            if (password == buf.Substring(9))
                            {
                                authenticated = true;
                            }
                            realpassword = buf.Substring(9);
                        }
                        if (buf.StartsWith("home="))
                        {
                            home = buf.Substring(5);
                        }
                        if (buf.StartsWith("prefix="))
                        {
                            prefix_found = true;
                            prefix = buf.Substring(7);
                            forceprefix = false;
                            if ((prefix.Length >= 1) && (prefix[0] == '*'))
                            {
                                prefix = prefix.Substring(1);
                                forceprefix = true;
                            }
                            else if (psfix != "")
                            {
                                prefix = psfix;
                            }
                        }
                        if (buf.StartsWith("clearprefix"))
                        {
                            clearprefix = true;
                        }
                        if (buf.StartsWith("createpath=") && buf[11] == '1')
                        {
                            createpath = true;
                        }
                        if (buf.StartsWith("overwrite=") && buf[10] == '1')
                        {
                            overwrite = true;
                        }
                        if (buf.StartsWith("log=1"))
                        {
                            try
                            {
                                StreamWriter sw = new StreamWriter(username + ".log", true);
                                sw.WriteLine("------------------------------------------------------------------------");
                                sw.WriteLine(username + " logged in at " + DateTime.Now.ToLongTimeString() + " on " + DateTime.Today.ToLongDateString());
                                sw.WriteLine("------------------------------------------------------------------------");
                                sw.Close();
                            }
                            catch { }
                            log = true;
                        }
                        if (buf.StartsWith("directorylistings=1"))
                        {
                            directorylistings = true;
                        }
                        if (buf.StartsWith("removeCanonFolders=1"))
                        {
                            removeCanonFolders = true;
                        }
                    } while (ch != -1);
                    if (!prefix_found)
                    {
                        prefix = psfix;
                    }
                    setserverroot();
                    sr.Close();
                }
                catch
                {
                }
            }
            else
            {
                prefix = psfix;
                setserverroot();
            }
            if (home.Length == 0 || home[home.Length - 1] != '/')
            {
                home += '/';
            }
            if (home[0] == '/')
            {
                home = home.Substring(1);
            }
        }
        /// <summary>
        /// This routine is spawned off by the ctor to set all the attributes that should be set for anonymous users.
        /// </summary>
        /// <param name="password_in"></param>
        private void setAnonymous(String password_in)
        {
            if (File.Exists(configpath + "anonymous.cfg"))
            {
                authenticated = true;
                if (password_in.Length > 0)
                {
                    if (password_in.IndexOfAny(new char[] { '/', '\\' }) == -1)
                    {
                        password_in = password_in.Replace("/", "_").Replace("\\", "_").Replace("..", "_").Replace(":", "_");
                        home = "anonymous/" + password_in + "/";
                    }
                    else
                    {
                        home = "anonymous/";
                    }
                }
                else
                {
                    home = "anonymous/";
                }
                createpath = true;
                overwrite = false;
                log = true;
            }
        }

        /// <summary>
        /// This function pulls the server root value from the setup.cfg document.  If there is no file, the
        /// server root is left empty.
        /// </summary>
        public static void setserverroot()
        {
            //if its null then read the setup file for the first time
            if (serverroot == null)
            {
                if (compactframework)
                {
                    configpath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase);
                    configpath += "/";
                }
                else
                {
                    configpath = "";
                }

                if (File.Exists(configpath + "setup.cfg"))
                {
                    try
                    {
                        StreamReader sr = new StreamReader(configpath + "setup.cfg", Encoding.ASCII);
                        String buf;
                        serverroot = "";

                        while ((buf = sr.ReadLine()) != null)
                        {
                            if (buf.StartsWith("root="))
                            {
                                serverroot = buf.Substring(5);

                            }
                            else if (buf.StartsWith("equivthresh="))
                            {
                                try
                                {
                                    equivalencethreshold = long.Parse(buf.Substring(12));
                                }
                                catch
                                {
                                    equivalencethreshold = 102400L;
                                }
                            }
                        }

                        sr.Close();
                    }
                    catch
                    {
                        serverroot = "";
                    }
                }
                else
                {
                    serverroot = "";
                }
                if (serverroot.Length > 0 && !serverroot.EndsWith("\\"))
                {
                    serverroot += "\\";
                }
            }
        }
        /// <summary>
        /// This constructor is where we are passed overrides for settings retrieved from the file system, presumably from
        /// the UserConfiguration form.  It also creates the appropriate file.
        /// </summary>
        /// <param name="username_in">The username, duh.</param>
        /// <param name="password_in">The password, duh.</param>
        /// <param name="homedirectory">The home directory to use when calculating the absolute pathnames to use when storing files to disk.</param>
        /// <param name="Prefix">The prefix to assume as a string.  If empty, the system will not enforce a prefix.</param>
        /// <param name="pathcreate">Parameter controlling whether directory containment is built when it does not exist.</param>
        /// <param name="overwrite_en">Parameter controlling whether or not the server will overwrite existing files.</param>
        /// <param name="removeCanon_en">Parameter controlling whether or not the server will remove temporary canon directories that get created by some cameras.</param>
        /// <param name="log_en">Parameter controlling the creation of a log file on this user.</param>
        /// <param name="dir_en">Parameter controlling whether or not the server replies to directory listings.</param>
        public ftpuser(String username_in, String password_in, String homedirectory, String Prefix, bool pathcreate, bool overwrite_en, bool removeCanon_en, bool log_en, bool dir_en)
            : this(username_in, password_in, homedirectory, Prefix, pathcreate, overwrite_en, removeCanon_en, log_en, dir_en, false) { }
        /// <summary>
        /// This constructor is where we are passed overrides for settings retrieved from the file system, presumably from
        /// the UserConfiguration form.  It also creates the appropriate file.
        /// </summary>
        /// <param name="username_in">The username, duh.</param>
        /// <param name="password_in">The password, duh.</param>
        /// <param name="homedirectory">The home directory to use when calculating the absolute pathnames to use when storing files to disk.</param>
        /// <param name="Prefix">The prefix to assume as a string.  If empty, the system will not enforce a prefix.</param>
        /// <param name="pathcreate">Parameter controlling whether directory containment is built when it does not exist.</param>
        /// <param name="overwrite_en">Parameter controlling whether or not the server will overwrite existing files.</param>
        /// <param name="removeCanon_en">Parameter controlling whether or not the server will remove temporary canon directories that get created by some cameras.</param>
        /// <param name="log_en">Parameter controlling the creation of a log file on this user.</param>
        /// <param name="dir_en">Parameter controlling whether or not the server replies to directory listings.</param>
        /// <param name="clearPrefix">Parameter causing the file prefix to be cleared before being stored</param>
        public ftpuser(String username_in, String password_in, String homedirectory, String Prefix, bool pathcreate,
               bool overwrite_en, bool removeCanon_en, bool log_en, bool dir_en, bool clearPrefix)
        {
            properties = null;
            username = username_in;
            password = password_in;
            prefix = Prefix;
            clearprefix = clearPrefix;
            home = homedirectory;
            // Make the home directory lose the backslashes.  We work too hard for 
            // that later day lax implementations.
            home = home.Replace("\\", "/");
            if (home.Length == 0 || home[home.Length - 1] != '/')
            {
                home += '/';
            }
            createpath = pathcreate;
            overwrite = overwrite_en;
            log = log_en;
            removeCanonFolders = removeCanon_en;
            directorylistings = dir_en;

            authenticated = true;

            StreamWriter sw;
            try
            {
                sw = new StreamWriter(configpath + username + ".usr", false, Encoding.ASCII);
            }
            catch
            {
                authenticated = false;
                return;
            }

            sw.WriteLine("password=" + password);
            sw.WriteLine("home=" + home);
            sw.WriteLine("prefix=" + prefix);

            if (createpath) sw.WriteLine("createpath=1");

            if (overwrite) sw.WriteLine("overwrite=1");

            if (removeCanonFolders) sw.WriteLine("removeCanonFolders=1");

            if (log) sw.WriteLine("log=1");

            if (directorylistings) sw.WriteLine("directorylistings=1");

            if (clearprefix) sw.WriteLine("clearprefix");

            sw.Close();
        }
        /// <summary>
        /// This is the method that takes the received absolute filepath, and contains it based on the user configuration.  It handles
        /// all data streams coming through the system.
        /// </summary>
        /// <param name="filepath">The file path to contain and translate to a path local to the server.</param>
        /// <returns>The new translated file path from the client relative to the server root.</returns>
        public String path(String filepath)
        {

            filepath = stripparentsegments(filepath);
            // the special folders are for the root and home settings, not for the client's path
            filepath = Regex.Replace(filepath, "%(mydocuments|mypictures|mydesktop)%", "$1");

            /**
             * This set of if statements determines the filename transformation to apply.  It ends up with a series of
             * three if / else if / else clauses that do the following:
             * 1) Replace the four-letter start of the filename (with regex validation) with the user's prefix
             * 2) Remove the four-letter start of the filename (with regex validation) at the users request.
             * 3) Leave the filepath alone
             * 
             * It assigns a string called "file" to the path that it will process subsequently.
             */
            String file;
            if (!prefix.Equals(""))
            {
                int filestart = filepath.LastIndexOfAny(new char[] { '/', '\\' });
                filestart = (filestart == -1) ? 0 : filestart + 1;
                if (filepath.Length >= filestart + 12 && Regex.IsMatch(filepath.Substring(filestart), "\\w\\w\\w\\w\\d\\d\\d\\d[.]\\w\\w\\w"))
                {
                    file = filepath.Replace(filepath.Substring(filestart, 4), prefix);
                }
                else
                {
                    file = filepath;
                }
            }
            else if (clearprefix)
            {
                int filestart = filepath.LastIndexOfAny(new char[] { '/', '\\' });
                filestart = (filestart == -1) ? 0 : filestart + 1;
                if (filepath.Length >= filestart + 12 && Regex.IsMatch(filepath.Substring(filestart), "\\w\\w\\w\\w\\d\\d\\d\\d[.]\\w\\w\\w"))
                {
                    file = filepath.Replace(filepath.Substring(filestart, 4), "");
                }
                else
                {
                    file = filepath;
                }
            }
            else
            {
                file = filepath;
            }
            /**
             * The following statements remove the camera folders from the path when requested, and then
             * prepend the home directory, along with the server root unless the home directory is rooted.
             * 
             * It assigns the resulting string to the string called "file".
             */
            if (removeCanonFolders)
            {
                Regex canonguff = new Regex("[A][/\\\\][D][C][I][M][/\\\\]\\d\\d\\d\\w\\w\\w\\w\\w[/\\\\]");
                file = canonguff.Replace(file, "");
            }
            // The following line just preempts the addition of the serverroot.
            if (home != "" && Path.IsPathRooted(home))
            {
                file = home + file;
            }
            else
            {
                file = serverroot + home + file;
            }
            if (properties != null)
            {
                return properties.rename(file);
            }
            return file;
        }

        public void setRenamer(renamer prop)
        {
            properties = prop;
        }

        /// <summary>
        /// Removes "." and ".." style segments (split on either separator) and leading separators from a client path,
        /// so that the result is always relative to the home directory.
        /// </summary>
        private static String stripparentsegments(String filepath)
        {
            StringBuilder sb = new StringBuilder(filepath.Length);
            int start = 0;
            while (start <= filepath.Length)
            {
                int end = filepath.IndexOfAny(new char[] { '/', '\\' }, start);
                if (end == -1)
                {
                    end = filepath.Length;
                }
                String segment = filepath.Substring(start, end - start);
                bool dotsegment = segment.Length > 0 && segment.Trim(' ', '.').Length == 0;
                if (!dotsegment)
                {
                    sb.Append(segment);
                    if (end < filepath.Length)
                    {
                        sb.Append(filepath[end]);
                    }
                }
                start = end + 1;
            }
            return sb.ToString().TrimStart('/', '\\');
        }
    }

    public class renamer
    {
        private String ipaddress;
        private String hostname;
        private String username;
        private String prefix;
        private DateTime date;

        public renamer(System.Net.IPAddress remoteip, ftpuser user, DateTime datev)
        {
            if (remoteip != null)
            {
                ipaddress = remoteip.ToString();
                hostname = gethostname(remoteip);
            }
            else
            {
                ipaddress = hostname = "unspecified";
            }
            username = user.username;
            prefix = user.prefix;
            date = datev;
        }

        public renamer(System.Net.IPAddress remoteip, ftpuser user)
            : this(remoteip, user, DateTime.Now) { }

        public renamer(ftpuser user) : this(null, user) { }

        public String rename(String path)
        {
            int docs = path.LastIndexOf("%mydocuments%");
            int pics = path.LastIndexOf("%mypictures%");
            int desk = path.LastIndexOf("%mydesktop%");
            if (docs >= 0 || pics >= 0 || desk >= 0)
            {
                if (docs > pics && docs > desk)
                {
                    path = path.Substring(docs).Replace("%mydocuments%", Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments));
                }
                else if (pics > docs && pics > desk)
                {
                    path = path.Substring(pics).Replace("%mypictures%", Environment.GetFolderPath(Environment.SpecialFolder.MyPictures));
                }
                else if (desk > docs && desk > pics)
                {
                    path = path.Substring(desk).Replace("%mydesktop%", Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
                }
            }
            path = path.Replace("%ipaddress%", ipaddress);
            path = path.Replace("%host%", hostname);
            path = path.Replace("%user%", username);
            path = path.Replace("%prefix%", prefix);
            path = path.Replace("%date%", date.ToLongDateString());
            path = path.Replace("%daten%", date.ToShortDateString().Replace("/", "-"));
            path = path.Replace("%datern%", date.ToString("yyyy-MM-dd"));
            path = path.Replace("%datetree%", date.ToString("yyy/MM/dd"));
            path = path.Replace("%datetreelong%", date.ToString("yyy/MMMM/dd"));
            path = path.Replace("%year%", date.Year.ToString());
            path = path.Replace("%month%", date.Month.ToString());
            path = path.Replace("%monthname%", date.ToString("MMMM"));
            path = path.Replace("%day%", date.Day.ToString());
            path = path.Replace("%dayofweek%", date.DayOfWeek.ToString());
            path = path.Replace("%dayofyear%", date.DayOfYear.ToString());
            try
            {
                String extension = new FileInfo(path).Extension.Replace(".", "").ToUpper();
                if (extension.Length > 0)
                {
                    path = path.Replace("%filetype%", extension);
                    if (extension == "NEF" || extension == "CRW" || extension == "CR2")
                    {
                        path = path.Replace("%rawfile%", "RAW");
                    }
                    else
                    {
                        path = path.Replace("%rawfile%", "");
                    }
                    if (extension == "JPG" || extension == "JPEG")
                    {
                        path = path.Replace("%jpegfile%", "JPEG");
                    }
                    else
                    {
                        path = path.Replace("%jpegfile%", "");
                    }
                    if (extension == "TIF" || extension == "TIFF")
                    {
                        path = path.Replace("%tifffile%", "TIFF");
                    }
                    else
                    {
                        path = path.Replace("%tifffile%", "");
                    }
                    if (extension == "WAV")
                    {
                        path = path.Replace("%wavfile%", "WAV");
                    }
                    else
                    {
                        path = path.Replace("%wavfile%", "");
                    }
                }
            }
            catch
            {
            }
            return path;
        }

        private String gethostname(System.Net.IPAddress ipa)
        {
            // First get the IP address
            String ipaddr = ipa.ToString();
            if (File.Exists("hosts.cfg"))
            {
                StreamReader sr = new StreamReader("hosts.cfg", Encoding.ASCII);
                String buf;
                while ((buf = sr.ReadLine()) != null)
                {
                    if (buf.IndexOf(ipaddr) != -1)
                    {
                        ipaddr = buf.Substring(0, buf.IndexOf("="));
                        sr.Close();
                        return ipaddr;
                    }
                }
            }
            try
            {
                ipaddr = System.Net.Dns.GetHostByAddress(ipa).HostName;
            }
            catch
            {
            }
            return ipaddr;
        }
    }
}
