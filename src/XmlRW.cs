/*
 * Stores the USB ID list as an XML file with a MyUSBVP root holding one USBVP element per entry.
 * CreateUSBVPFile writes a file only when none exists, and GetUSBVP reads every entry back in
 * document order. WriteUSBVP deletes the file first so that CreateUSBVPFile will write the new
 * list.
 */
using System.IO;
using System.Xml;
using System.Collections;

namespace VidPid
{
    class XmlRW
    {
        public XmlRW()
        {
        }
        ~XmlRW()
        {
        }
        /// <summary>
        /// 是否存在xml
        /// </summary>
        public bool isExistXMLFile(string FileDir)
        {
            if (File.Exists(FileDir)) 
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 写入USBVP.xml
        /// </summary>
        public bool CreateUSBVPFile(string USBVPFileDir, ArrayList USBVP)
        {
            XmlDocument document = new XmlDocument();
            if (!this.isExistXMLFile(USBVPFileDir))
            {
                // The empty file made here is overwritten by document.Save below.
                File.Create(USBVPFileDir).Close();
                document.AppendChild(document.CreateXmlDeclaration("1.0", "utf-8", ""));
                XmlNode node = document.CreateNode("element", "MyUSBVP", "");
                for (int i = 0; i < USBVP.Count; i++)
                {
                    XmlElement element = document.CreateElement("USBVP");
                    element.InnerText = USBVP[i].ToString();
                    node.AppendChild(element);
                }
                document.AppendChild(node);
                document.Save(USBVPFileDir);
                // Returns false when it wrote the file, and true when a file was already there and
                // left untouched.
                return false;
            }
            else 
            {
                return true;
            }
        }
        /// <summary>
        /// 读取USBVP.xml
        /// </summary>
        public ArrayList GetUSBVP(string USBVPFileDir)
        {
            ArrayList Temp = new ArrayList();
            XmlDocument document = new XmlDocument();
            document.Load(USBVPFileDir);
            // Takes the first MyUSBVP element anywhere in the document and collects the text of
            // each of its child nodes, in order.
            XmlNode node = document.SelectSingleNode("//MyUSBVP");
            foreach (XmlNode child in node.ChildNodes)
            {
                Temp.Add(child.InnerText);
            }
            return Temp;
        }
        /// <summary>
        /// 重新写入USBVP
        /// </summary>
        public void WriteUSBVP(string USBVPFileDir,ArrayList USBVP)
        {
            // Deleting first makes CreateUSBVPFile's existence check fail, so it writes the new
            // list; File.Delete does nothing if the file is already gone.
            File.Delete(USBVPFileDir);
            this.CreateUSBVPFile(USBVPFileDir,USBVP);
        }
        
    }
}
