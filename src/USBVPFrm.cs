/*
 * Lets the user keep a list of USB IDs, each written as "vid:pid" in hexadecimal, and stores it in
 * an XML file through XmlRW. On load the form picks a data folder by Windows version. It writes
 * the SetUSBVP defaults only if the file does not exist yet, then fills the list box from the
 * file. Add and Delete change only the list box. Nothing reaches disk until Save rewrites the
 * whole file from the list box and closes the form.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace VidPid
{
    public class USBVPFrm : Form
    {
        private IContainer components = null;
        private Button buttonOK;
        private TextBox textBoxVid;
        private Label label1;
        private Label label2;
        private TextBox textBoxPid;
        private ListBox listBoxList;
        private Button buttonSave;
        private Button buttonDelete;
        private Label label3;
        private Label label4;
        private string USBVPFolderDir = string.Empty;
        /// <summary>
        /// Full path of USBVP.xml, set in USBVPFrm_Load; buttonSave_Click writes to it, so Save
        /// depends on Load having run first.
        /// </summary>
        private string USBVPFileDir = string.Empty;
        private XmlRW _myXml = new XmlRW();

        public USBVPFrm()
        {
            InitializeComponent();
            SetFrmStyle();
        }
        ~USBVPFrm()
        {
        }

        /// <summary>
        /// Makes the form paint through an off-screen buffer and repaint fully on resize, which,
        /// with the composited style in CreateParams, reduces flicker.
        /// </summary>
        private void SetFrmStyle()
        {
            this.SetStyle(ControlStyles.UserPaint, true);//重绘控件表面
            this.SetStyle(ControlStyles.DoubleBuffer, true);//双缓冲
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
        }
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // WS_EX_COMPOSITED makes Windows paint the form and its child controls bottom to
                // top in one double-buffered pass; it is left off in the designer.
                if (!DesignMode)
                {
                    // Turn on WS_EX_COMPOSITED  
                    cp.ExStyle |= 0x02000000;
                }
                return cp;
            }
        }

        /// <summary>
        /// Major version 6 or higher counts as high: Windows 7 reports 6.1 and returns true, while
        /// XP reports 5.1 and returns false.
        /// </summary>
        public bool IsHighSystemVersion()
        {
            OperatingSystem os = Environment.OSVersion;  
            if (os.Version.Major >= 6)  
            {  
                return true;  
            }  
            else
	        {
                return false;
	        }
        }

        /// <summary>
        /// Recursively copies every file and subfolder of sPath into dPath, creating target folders
        /// as needed and overwriting files of the same name; sPath must exist or GetFiles throws.
        /// </summary>
        public void CopyFolder(string sPath, string dPath)
        {
            if (!Directory.Exists(dPath))
            {
                Directory.CreateDirectory(dPath);//目标目录不存在则创建
            }
            DirectoryInfo SpathInfo = new DirectoryInfo(sPath);
            FileInfo[] Files = SpathInfo.GetFiles();
            foreach (FileInfo SourceFile in Files)
            {
                SourceFile.CopyTo(dPath + @"\" + SourceFile.Name, true);
            }
            DirectoryInfo[] MyDirectorys = SpathInfo.GetDirectories();
            foreach (DirectoryInfo SourceDirectory in MyDirectorys)
            {
                CopyFolder(SourceDirectory.FullName, dPath + @"//" + SourceDirectory.Name);
            }
        }

        /// <summary>
        /// Built-in defaults in the same lower-case "vid:pid" form the Add button produces; they
        /// reach the file only when USBVP.xml does not exist yet, so changing them does not affect
        /// an existing file.
        /// </summary>
        public ArrayList SetUSBVP()
        {
            ArrayList Temp = new ArrayList();
            //initial USBVP
            Temp.Add("1a81:1004");
            Temp.Add("1a81:1005");
            Temp.Add("1a81:1006");
            Temp.Add("1a81:1007");
            Temp.Add("1a81:1008");
            Temp.Add("1a81:1009");
            Temp.Add("1a81:100a");
            Temp.Add("1a81:100b");
            Temp.Add("1a81:100c");
            Temp.Add("1a81:100d");
            Temp.Add("1a81:100e");
            Temp.Add("1a81:100f");
            Temp.Add("1a81:1701");
            Temp.Add("1a81:1702");
            Temp.Add("1a81:1703");
            Temp.Add("1a81:1704");
            Temp.Add("1a81:1705");
            Temp.Add("1a81:1706");
            Temp.Add("1a81:1707");
            Temp.Add("1a81:1708");
            Temp.Add("1a81:1709");
            Temp.Add("1a81:170a");
            Temp.Add("1a81:170b");
            Temp.Add("1a81:170c");
            Temp.Add("1a81:170d");
            Temp.Add("1a81:170e");
            Temp.Add("1a81:170f");
            Temp.Add("1a81:1010");
            Temp.Add("1a81:1011");
            Temp.Add("1a81:1012");
            Temp.Add("1a81:1013");
            Temp.Add("1a81:1014");
            Temp.Add("1a81:1015");
            Temp.Add("1a81:1016");
            Temp.Add("1a81:1017");
            Temp.Add("1a81:1018");
            Temp.Add("1a81:1019");
            Temp.Add("1a81:101a");
            Temp.Add("1a81:101b");
            Temp.Add("1a81:101c");
            Temp.Add("1a81:101d");
            Temp.Add("1a81:101e");
            Temp.Add("1a81:101f");
            Temp.Add("1a81:1710");
            Temp.Add("1a81:1711");
            Temp.Add("1a81:1712");
            Temp.Add("1a81:1713");
            Temp.Add("1a81:1714");
            Temp.Add("1a81:1715");
            Temp.Add("1a81:1716");
            Temp.Add("1a81:1717");
            Temp.Add("1a81:1718");
            Temp.Add("1a81:1719");
            Temp.Add("1a81:171a");
            Temp.Add("1a81:171b");
            Temp.Add("1a81:171c");
            Temp.Add("1a81:171d");
            Temp.Add("1a81:171e");
            Temp.Add("1a81:171f");
            Temp.Add("046a:c090");
            return Temp;
        }

        private void USBVPFrm_Load(object sender, EventArgs e)
        {
            String FolderDir = Application.StartupPath + "\\USBVP";
            //判断系统是XP还是WIN7
            if (IsHighSystemVersion())
            {
                // The list lives under the roaming application data folder, which is created and
                // filled from the startup USBVP folder only on first run, so a USBVP.xml already
                // in that startup folder becomes the starting file.
                USBVPFolderDir = Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "\\SellaVex\\USBVP";
                if (!Directory.Exists(USBVPFolderDir))
                {
                    Directory.CreateDirectory(USBVPFolderDir);
                    CopyFolder(FolderDir, USBVPFolderDir);
                }   
            }
            else
            {
                if (!Directory.Exists(FolderDir))
                {
                    Directory.CreateDirectory(FolderDir);
                }
                USBVPFolderDir = FolderDir;
            }
            
            USBVPFileDir = USBVPFolderDir + "\\USBVP.xml";
            ArrayList USBVP = SetUSBVP();
            // Writes the defaults only when the file is missing; the return value is not needed
            // because the file is read back either way.
            _myXml.CreateUSBVPFile(USBVPFileDir,USBVP);
            //获取USBVP列表
            ArrayList MyUSBVP = _myXml.GetUSBVP(USBVPFileDir);
            for (int i = 0; i < MyUSBVP.Count; i++)
            {
                listBoxList.Items.Add(MyUSBVP[i].ToString());
            }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            string Vid = textBoxVid.Text;
            string Pid = textBoxPid.Text;
            // Both parts must be exactly four characters, so "4d9" is rejected rather than padded;
            // case is kept, so "04D9" and "04d9" end up as different entries.
            if (Vid.Length == 4 && Pid.Length == 4)
            {
                try
                {
                    // The results are discarded; these calls only make text other than hex digits
                    // throw, a "0x" prefix included. Four hex digits fit an int, e.g. "04d9" is 1241.
                    int.Parse(Vid, System.Globalization.NumberStyles.AllowHexSpecifier);
                    int.Parse(Pid, System.Globalization.NumberStyles.AllowHexSpecifier);
                    // Only the list box changes here: VID "04d9" and PID "1603" add "04d9:1603",
                    // and an entry already in the list is added again.
                    listBoxList.Items.Add(Vid + ":" + Pid);
                }
                catch
                {
                    //Error
                    MessageBox.Show("value is not a valid integer value", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
            else
            {
                //Error
                MessageBox.Show("value must four digit example:04d9", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
        private void buttonSave_Click(object sender, EventArgs e)
        {
            // Rebuilds the list in display order, so the saved file matches the list box exactly,
            // deletions included.
            ArrayList USBVP = new ArrayList();
            for (int i = 0; i < listBoxList.Items.Count; i++)
            {
                USBVP.Add(listBoxList.Items[i].ToString());
            }
            // WriteUSBVP replaces the whole file, so an empty list saves a root element with no
            // entries.
            _myXml.WriteUSBVP(USBVPFileDir, USBVP);
            this.Close();
        }
        //删除指定的VIDPID 在界面上
        private void buttonDelete_Click(object sender, EventArgs e)
        {
            // Removes the selected entry from the list box only; the file stays unchanged until
            // Save.
            listBoxList.Items.Remove(listBoxList.SelectedItem);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and places the controls and wires the three button Click handlers and the Load
        /// handler; tab order runs VID box, PID box, Add, Save, Delete, then the list.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(USBVPFrm));
            this.buttonOK = new Button();
            this.textBoxVid = new TextBox();
            this.label1 = new Label();
            this.label2 = new Label();
            this.textBoxPid = new TextBox();
            this.listBoxList = new ListBox();
            this.buttonSave = new Button();
            this.buttonDelete = new Button();
            this.label3 = new Label();
            this.label4 = new Label();
            base.SuspendLayout();
            this.buttonOK.Location = new Point(28, 119);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new Size(75, 23);
            this.buttonOK.TabIndex = 2;
            this.buttonOK.Text = "添加";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
            this.textBoxVid.Location = new Point(73, 37);
            this.textBoxVid.Name = "textBoxVid";
            this.textBoxVid.Size = new Size(100, 21);
            this.textBoxVid.TabIndex = 0;
            this.label1.AutoSize = true;
            this.label1.Location = new Point(26, 40);
            this.label1.Name = "label1";
            this.label1.Size = new Size(23, 12);
            this.label1.TabIndex = 2;
            this.label1.Text = "VID";
            this.label2.AutoSize = true;
            this.label2.Location = new Point(26, 71);
            this.label2.Name = "label2";
            this.label2.Size = new Size(23, 12);
            this.label2.TabIndex = 2;
            this.label2.Text = "PID";
            this.textBoxPid.Location = new Point(73, 71);
            this.textBoxPid.Name = "textBoxPid";
            this.textBoxPid.Size = new Size(100, 21);
            this.textBoxPid.TabIndex = 1;
            this.listBoxList.FormattingEnabled = true;
            this.listBoxList.ItemHeight = 12;
            this.listBoxList.Location = new Point(207, 37);
            this.listBoxList.Name = "listBoxList";
            this.listBoxList.Size = new Size(120, 208);
            this.listBoxList.TabIndex = 5;
            this.buttonSave.Location = new Point(28, 256);
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.Size = new Size(75, 23);
            this.buttonSave.TabIndex = 3;
            this.buttonSave.Text = "保存";
            this.buttonSave.UseVisualStyleBackColor = true;
            this.buttonSave.Click += new EventHandler(this.buttonSave_Click);
            this.buttonDelete.Location = new Point(205, 256);
            this.buttonDelete.Name = "buttonDelete";
            this.buttonDelete.Size = new Size(75, 23);
            this.buttonDelete.TabIndex = 4;
            this.buttonDelete.Text = "删除";
            this.buttonDelete.UseVisualStyleBackColor = true;
            this.buttonDelete.Click += new EventHandler(this.buttonDelete_Click);
            this.label3.AutoSize = true;
            this.label3.Location = new Point(11, 13);
            this.label3.Name = "label3";
            this.label3.Size = new Size(173, 12);
            this.label3.TabIndex = 6;
            this.label3.Text = "!!VID:PID will use Hex value";
            this.label4.AutoSize = true;
            this.label4.Location = new Point(205, 13);
            this.label4.Name = "label4";
            this.label4.Size = new Size(71, 12);
            this.label4.TabIndex = 7;
            this.label4.Text = "USB ID list";
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(357, 307);
            base.Controls.Add(this.label4);
            base.Controls.Add(this.label3);
            base.Controls.Add(this.buttonDelete);
            base.Controls.Add(this.buttonSave);
            base.Controls.Add(this.listBoxList);
            base.Controls.Add(this.label2);
            base.Controls.Add(this.label1);
            base.Controls.Add(this.textBoxPid);
            base.Controls.Add(this.textBoxVid);
            base.Controls.Add(this.buttonOK);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.Icon = (Icon)resources.GetObject("$this.Icon");
            base.Name = "USBVPFrm";
            this.Text = "VidPidForm";
            base.Load += new EventHandler(this.USBVPFrm_Load);
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
