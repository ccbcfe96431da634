using System;
using System.IO;
using System.Text;

namespace wt1c
{
    // encapsulates a WFT-E1 profile (nprofile.nif): the settings of a .WT1 profile,
    // as its text, written through the wfte1_checksum framing (16 data bytes, FF FF,
    // 16-bit checksum) and ended by a zero byte.
    public class wfte1file
    {
        wt1file profile = new wt1file();

        public wfte1file() {}

        public void load(string profilename, string filename)
        {
            FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read);
            byte[] data = new byte[(fs.Length / 20) * 16];
            new wfte1_checksum(fs).readBytes(data, 0, data.Length);
            fs.Close();
            int length = Array.IndexOf(data, (byte)0);
            if (length < 0) length = data.Length;
            string temp = Path.GetTempFileName();
            try {
                FileStream ts = new FileStream(temp, FileMode.Create, FileAccess.Write);
                ts.Write(data, 0, length);
                ts.Close();
                profile = new wt1file();
                profile.load(profilename, temp);
            } finally {
                File.Delete(temp);
            }
        }

        public wt1file ConvertToWT1()
        {
            return profile;
        }

        public static void convertWT1Profile(string wt1Path, string nifPath)
        {
            byte[] data = File.ReadAllBytes(wt1Path);
            FileStream fs = new FileStream(nifPath, FileMode.Create, FileAccess.Write);
            wfte1_checksum output = new wfte1_checksum(fs);
            output.write(data, 0, data.Length);
            output.writeByte(0);
            output.flush();
            fs.Close();
        }
    }
}
