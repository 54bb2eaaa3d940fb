using System;
using System.Linq;
using System.Drawing;
using System.IO;
using System.Security;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using ZwBase;
using SybleConfiger;

namespace ZwSybleConfiger {
    /// <summary>
    /// A folder browser dialog that lists, creates, deletes and selects folders below a root path.
    /// </summary>
    public class CloudFolderBrowser : Form {
        /// <summary>
        /// The default TitleText.<para />
        /// The Context of TitleText you should localize in your own solution.
        /// </summary>
        static readonly string sDefultTitleIcon = string.Empty;
        /// <summary />
        static readonly string sDefultTitleText = ConfigManager.Instance().GetLocalizeString("CloudBrowserTitle");
        /// <summary>
        /// The default New Folder Text.<para />
        /// The Context of New Folder Text you should localize in your own solution.
        /// </summary>
        static readonly string sDefultNewFolderText = ConfigManager.Instance().GetLocalizeString("CloudBrowserButtonNewFolder");
        /// <summary>
        /// The default Ok Text.<para />
        /// The Context of Ok Text you should localize in your own solution.
        /// </summary>
        static readonly string sDefultOkText = ConfigManager.Instance().GetLocalizeString("CloudBrowserButtonOK");
        /// <summary>
        /// The default Cancel Text.<para />
        /// The Context of Cancel Text you should localize in your own solution.
        /// </summary>
        static readonly string sDefultCancelText = ConfigManager.Instance().GetLocalizeString("CloudBrowserButtonCancel");
        /// <summary />
        static readonly string sBackslash = "\\";
        /// <summary />
        static readonly string sRootIconKey = "rootIcon";
        /// <summary />
        static readonly string sFolderIconKey = "folderIcon";

        /// <summary>
        /// Cleanup run after an error message has been shown; it receives the node that was being
        /// named.
        /// </summary>
        private delegate bool DealExceptionDelegate(System.Windows.Forms.TreeNode treenode);

        #region Parameters
        /// <summary>
        /// Full path of the chosen node after OK, null after Cancel or Escape. While a new folder
        /// is being named it holds the parent's path, which tvBrowser_AfterLabelEdit reads.
        /// </summary>
        private string m_selectpath;
        private bool m_bInitialized;
        private string m_titleicon;
        private string m_titletext;
        private string m_newfoldertext;
        private string m_oktext;
        private string m_canceltext;
        /// <summary>
        /// Every node's Name holds its full directory path and Text its display name. OK, Delete
        /// and New Folder all act on Name.
        /// </summary>
        private System.Windows.Forms.TreeNode m_rootNode;
        private string m_rootpath;
        private string m_roottext;

        /// <summary>
        /// warp about the Diaglog's return Pathname.
        /// </summary>
        public string SelectPath {
            get { return m_selectpath; }
        }

        /// <summary>
        /// A flag to judge whether it has been initialized by constructor(string rootpath, string rootname).
        /// </summary>
        public bool IsInitialized {
            get { return m_bInitialized; }
        }

        /// <summary>
        /// deprecated
        /// </summary>
        public string TitleIcon {
            set { m_titleicon = value; }
        }

        /// <summary>
        /// warp the display content of the Titlebar.
        /// You should set the TitleText before it has been initialized.
        /// </summary>
        public string TitleText {
            set { m_titletext = value; }
        }

        /// <summary>
        /// warp the display content of the Button New Folder.
        /// You should set the New Folder Text before it has been initialized.
        /// </summary>
        public string NewFolderText {
            set { m_newfoldertext = value; }
        }

        /// <summary>
        /// warp the display content of the Button OK.
        /// You should set the OK Text before it has been initialized.
        /// </summary>
        public string OkText {
            set { m_oktext = value; }
        }

        /// <summary>
        /// warp the display content of the Button Cancel.
        /// You should set the Cancel Text before it has been initialized.
        /// </summary>
        public string CancelText {
            set { m_canceltext = value; }
        }
        #endregion

        #region Icons
        /// <summary>
        /// Separate from the designer's iconList and not owned by components, so Dispose releases
        /// it on its own.
        /// </summary>
        private System.Windows.Forms.ImageList m_icons = new System.Windows.Forms.ImageList();
        #endregion

        /// <summary>
        /// Constructor<para />
        /// You must call Initialize to init the CloudFolderBrowserer when you use this constructor.
        /// </summary>
        public CloudFolderBrowser() {
            InitializeComponent();
        }

        /// <summary>
        /// Constructor<para />
        /// This is extended constructor warps the method Initialize, use it replace initializing
        /// the CloudFolderBrowser manually.
        /// </summary>
        /// <param name="rootpath">the root path of the dialog.<para />
        ///  It is the absolute path that you want to set the root of the dialog.</param>
        /// <param name="rootname">the root name of the dialog in the treeview browser.</param>
        public CloudFolderBrowser(string rootpath, string rootname)
                : this() {
            // Throws if rootpath or rootname is empty or the directory does not exist.
            Initialize(rootpath, rootname);
        }

        /// <summary>
        /// Initializes the paramerters and treeview browser.
        /// </summary>
        /// <param name="rootpath">
        /// the root path of the dialog.<para />
        /// It is the absolute path that you want to set the root of the dialog.
        /// </param>
        /// <param name="rootname">
        /// the root name of the dialog in the treeview browser.
        /// </param>
        public void Initialize(string rootpath, string rootname) {
            m_rootpath = rootpath;
            m_roottext = rootname;

            // Order matters: the icon list must be filled before InitializeRoot, because node
            // icons are looked up by key. m_bInitialized is set only when every step succeeds.
            InitializeForm();
            InitializeIconList();
            InitializeEvent();
            // A second call throws LogicalException here, since the tree already has a root.
            InitializeRoot();

            m_bInitialized = true;
        }

        /// <summary>
        /// Initializes the icon list.
        /// </summary>
        private void InitializeIconList() {
            // These keys are what IndexOfKey looks up later. A key that is missing gives -1, and
            // SetNodeIcon then leaves the node's image alone.
            m_icons.Images.Add(sRootIconKey, CloudBrowserResource.sybleICO);
            m_icons.Images.Add(sFolderIconKey, CloudBrowserResource.folderICO);
            tvBrowser.ImageList = m_icons;
        }

        /// <summary>
        /// Initializes the event.
        /// </summary>
        private void InitializeEvent() {
            // Both handlers see every key: Delete removes a folder, Escape cancels the dialog.
            // Each handler is removed first, so Initialize called again after a failure does not
            // register it twice.
            tvBrowser.KeyDown -= new KeyEventHandler(this.tvBrowser_DeleteNode);
            tvBrowser.KeyDown += new KeyEventHandler(this.tvBrowser_DeleteNode);
            tvBrowser.KeyDown -= new KeyEventHandler(this.tvBrowser_ExitBrowser);
            tvBrowser.KeyDown += new KeyEventHandler(this.tvBrowser_ExitBrowser);
            tvBrowser.AfterLabelEdit -= new NodeLabelEditEventHandler(this.tvBrowser_AfterLabelEdit);
            tvBrowser.AfterLabelEdit += new NodeLabelEditEventHandler(this.tvBrowser_AfterLabelEdit);
            tvBrowser.AfterSelect -= new TreeViewEventHandler(this.tvBrowser_AfterSelect);
            tvBrowser.AfterSelect += new TreeViewEventHandler(this.tvBrowser_AfterSelect);
        }

        /// <summary>
        /// Initializes the form.
        /// </summary>
        private void InitializeForm() {
            Icon = CloudBrowserResource.sybleICO;

            Text = m_titletext ?? CloudFolderBrowser.sDefultTitleText;
            btnNewFolder.Text = m_newfoldertext ?? CloudFolderBrowser.sDefultNewFolderText;
            btnOK.Text = m_oktext ?? CloudFolderBrowser.sDefultOkText;
            btnCancel.Text = m_canceltext ?? CloudFolderBrowser.sDefultCancelText;
        }

        /// <summary>
        /// Initializes the root.
        /// </summary>
        private void InitializeRoot() {
            // Preconditions: a non-empty root path that exists on disk, and a non-empty display
            // name.
            if (string.IsNullOrEmpty(m_rootpath) || string.IsNullOrEmpty(m_roottext)) {
                throw new InputStreamException(this.GetType().ToString(), "InitializeRoot", "the root path or the root name is null or empty");
            }

            if (!Directory.Exists(m_rootpath)) {
                throw new FileNotExistsException(this.GetType().ToString(), "InitializeRoot", "the root path do not exist in the disc");
            }

            // Only one root is allowed per browser.
            if (tvBrowser.Nodes.Count != 0) {
                throw new LogicalException(this.GetType().ToString(), "InitializeRoot", "there is a root in the treeview browser");
            }

            m_rootNode = new TreeNode();
            m_rootNode.Name = m_rootpath;
            m_rootNode.Text = m_roottext;
            SetNodeIcon(m_rootNode, m_icons.Images.IndexOfKey(CloudFolderBrowser.sRootIconKey), m_icons.Images.IndexOfKey(CloudFolderBrowser.sRootIconKey));
            tvBrowser.Nodes.Add(m_rootNode);

            // Builds the whole subtree recursively in one pass. Only the root is expanded, so a
            // deep root costs time here rather than when the user expands a node.
            ExpandSubDirectory(m_rootNode, true);
        }

        /// <summary>
        /// Handles the Click event of the btnOKButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void btnOK_Click(object sender, EventArgs e) {
            TreeNode tn = tvBrowser.SelectedNode;
            // Throws rather than ignoring a click when nothing is selected.
            if (tn == null) {
                throw new IllogicalOperationException(this.GetType().ToString(), "btnOK_Click", "there is no node selected");
            }
            m_selectpath = tn.Name;
            // Setting DialogResult on a modal form closes it.
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Handles the Click event of the btnCancel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void btnCancel_Click(object sender, EventArgs e) {
            m_selectpath = null;
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Handles the Click event of the btnNewFolder control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void btnNewFolder_Click(object sender, EventArgs e) {
            TreeNode tn = tvBrowser.SelectedNode;
            if (tn == null) {
                throw new IllogicalOperationException(this.GetType().ToString(), "btnNewFolder_Click", "there is no node selected to create new folder");
            }
            // The new node has no Name yet. Its parent's path is kept here so AfterLabelEdit can
            // build the folder path once a label is committed.
            m_selectpath = tn.Name;
            TreeNode addnode = new TreeNode();
            SetNodeIcon(addnode, m_icons.Images.IndexOfKey(CloudFolderBrowser.sFolderIconKey), m_icons.Images.IndexOfKey(CloudFolderBrowser.sFolderIconKey));
            tn.Nodes.Add(addnode);
            // Selecting the node first makes the label edit happen on it. BeginEditNode also
            // disables OK and New Folder until the folder exists.
            tvBrowser.SelectedNode = addnode;
            BeginEditNode(addnode);
        }

        /// <summary>
        /// Handles the AfterLabelEdit event of the tvBrowser control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.NodeLabelEditEventArgs"/> instance containing the event data.</param>
        private void tvBrowser_AfterLabelEdit(object sender, NodeLabelEditEventArgs e) {
            // The InputLabel is null when the user just remove the new node,without insert
            // anything about the node's text.
            if (!string.IsNullOrEmpty(e.Label)) {
                // make the label become a value meets the File.Exists()
                string newPathName = m_selectpath.TrimEnd(new char[] { '\\' }) + CloudFolderBrowser.sBackslash + e.Label;
                // Name and Text are set before validation. A duplicate cancels the edit, clears
                // the name and text and restarts editing; any other error removes the node.
                e.Node.Name = newPathName;
                e.Node.Text = e.Label;
                // For a new node, Parent is the node that was selected when New Folder was
                // pressed.
                DirectoryInfo di = new DirectoryInfo(e.Node.Parent.Name);
                if (di.Exists) {
                    DirectoryInfo[] folders = di.GetDirectories();
                    if (folders.Count() > 0) {
                        foreach (DirectoryInfo folder in folders) {
                            // This comparison is case-sensitive. A name that differs only in case
                            // passes here and is caught by the Directory.Exists check below.
                            if (e.Node.Text == folder.Name) {
                                MessageBox.Show(ConfigManager.Instance().GetLocalizeString("CloudBrowserErrorFolderExists"), ConfigManager.Instance().GetLocalizeString("CloudBrowserWarning"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                e.CancelEdit = true;
                                e.Node.Name = string.Empty;
                                e.Node.Text = string.Empty;
                                // Returning skips EndEditNode, so label editing stays enabled for
                                // the retry.
                                BeginEditNode(e.Node);
                                return;
                            }
                        }
                    }

                    try {
                        // Rejects names made only of dots, such as "." or "..", which would not
                        // name a new child folder.
                        string regexPattern = @"^[\.]{1,}$";
                        string name = e.Label;
                        // A separator would create a nested path or leave the parent. Throwing
                        // ArgumentException reuses the illegal-path handler, which also catches
                        // ArgumentException from CreateDirectory for invalid characters.
                        if (name.Contains("/")
                            || name.Contains("\\")
                            || Regex.IsMatch(name, regexPattern)) {
                            throw new System.ArgumentException();
                        }

                        if (!Directory.Exists(newPathName)) {
                            Directory.CreateDirectory(newPathName);
                            // The buttons come back only when the folder was actually created.
                            SetButtonState(true);
                        }
                        else {
                            ShowException(new InputStreamException(this.GetType().ToString(), "tvBrowser_AfterLabelEdit", ConfigManager.Instance().GetLocalizeString("CloudBrowserErrorFolderExists")), RemoveEditNode, e.Node);
                        }

                    }
                    catch (System.ArgumentException) {
                        ShowException(new InputStreamException(this.GetType().ToString(), "tvBrowser_AfterLabelEdit", ConfigManager.Instance().GetLocalizeString("CloudBrowserErrorIllegalPath")), RemoveEditNode, e.Node);
                    }
                    catch (System.IO.PathTooLongException) {
                        ShowException(new InputStreamException(this.GetType().ToString(), "tvBrowser_AfterLabelEdit", ConfigManager.Instance().GetLocalizeString("CloudBrowserErrorPathTooLong")), RemoveEditNode, e.Node);
                    }
                    catch (System.IO.DirectoryNotFoundException) {
                        ShowException(new InputStreamException(this.GetType().ToString(), "tvBrowser_AfterLabelEdit", ConfigManager.Instance().GetLocalizeString("CloudBrowserErrorPathNotAvailable")), RemoveEditNode, e.Node);
                    }
                    catch (System.NotSupportedException) {
                        // The resource key used here is for a name containing a colon.
                        ShowException(new InputStreamException(this.GetType().ToString(), "tvBrowser_AfterLabelEdit", ConfigManager.Instance().GetLocalizeString("CloudBrowserErrorPathHasColon")), RemoveEditNode, e.Node);
                    }
                }
                // Label editing is enabled only while a new folder is being named, because this
                // handler treats every committed label as a folder to create. Exceptions not
                // listed above, such as UnauthorizedAccessException, are not caught and leave the
                // handler.
                EndEditNode();
                return;
            }

            // An empty or cancelled label drops the unsaved node from the tree. No directory has
            // been created for it.
            RemoveEditNode(e.Node);
            EndEditNode();
        }

        /// <summary>
        /// Handles the AfterSelect event of the tvBrowser control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.TreeViewEventArgs"/> instance containing the event data.</param>
        private void tvBrowser_AfterSelect(object sender, TreeViewEventArgs e) {
            // Gray marks folders that are read-only or could not be listed, as set in
            // ExpandSubDirectory. Such folders cannot be returned by OK or get new subfolders.
            if (e.Node.ForeColor == Color.Gray) {
                SetButtonState(false);
            }
            else {
                SetButtonState(true);
            }
        }

        /// <summary>
        /// Delete the selected node as the KeyDown event occurred.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">
        /// The <see cref="System.Windows.Forms.KeyEventHandler"/> instance containing the event
        /// data.
        /// </param>
        private void tvBrowser_DeleteNode(object sender, KeyEventArgs e) {
            if (e.KeyCode == Keys.Delete) {
                // The root is never deleted.
                if (tvBrowser.SelectedNode == null || tvBrowser.SelectedNode == m_rootNode) {
                    return;
                }

                // The same gray marker blocks deletion of read-only or unreadable folders.
                if (Color.Gray == tvBrowser.SelectedNode.ForeColor) {
                    MessageBox.Show(ConfigManager.Instance().GetLocalizeString("CloudBrowserErrorNoPermission"), ConfigManager.Instance().GetLocalizeString("CloudBrowserWarning"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                TreeNode tn = tvBrowser.SelectedNode;
                string name = tn.Name;

                DialogResult dr = MessageBox.Show(ConfigManager.Instance().GetLocalizeString("CloudBrowserDeletePrompt"), ConfigManager.Instance().GetLocalizeString("CloudBrowserDeleteTitle"), MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                if (DialogResult.OK == dr) {
                    try {
                        // Deletes recursively, removing everything below the folder on disk. The
                        // node is removed only after the delete succeeds; on failure the HResult
                        // is appended to the message.
                        Directory.Delete(name, true);
                        tn.Remove();
                    }
                    catch (Exception ex) {
                        ShowException(new InputStreamException(this.GetType().ToString(), "tvBrowser_DeleteNode", ConfigManager.Instance().GetLocalizeString("CloudBrowserDeletionFailed") + ex.HResult.ToString()), null, null);
                    }
                }
            }
        }

        /// <summary>
        /// Closes the browser after the KeyDown event occurred.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">
        /// The <see cref="System.Windows.Forms.KeyEventArgs"/> instance containing the event
        /// data.
        /// </param>
        private void tvBrowser_ExitBrowser(object sender, KeyEventArgs e) {
            // While a label is being edited, Escape belongs to the edit box, so cancelling a name
            // does not close the dialog.
            if (e.KeyCode == Keys.Escape && !tvBrowser.LabelEdit) {
                m_selectpath = null;
                DialogResult = DialogResult.Cancel;
            }
        }

        /// <summary>
        /// Expands the sub directory.
        /// </summary>
        /// <param name="treenode">The treenode.</param>
        /// <param name="isexpand">if set to <c>true</c> [isexpand].</param>
        private void ExpandSubDirectory(TreeNode treenode, bool isexpand) {
            if (treenode == null) {
                throw new InputStreamException(this.GetType().ToString(), "ExpandSubDirectory", "there is not any node to expend");
            }
            // Clearing first makes a repeated call rebuild the children instead of duplicating
            // them.
            treenode.Nodes.Clear();
            try {
                DirectoryInfo di = new DirectoryInfo(treenode.Name);
                if (di.Exists) {
                    DirectoryInfo[] folders = di.GetDirectories();
                    foreach (DirectoryInfo folder in folders) {
                        // Hidden folders are never listed.
                        if ((folder.Attributes & FileAttributes.Hidden) != FileAttributes.Hidden) {
                            TreeNode tn = new TreeNode();
                            SetNodeIcon(tn, m_icons.Images.IndexOfKey(CloudFolderBrowser.sFolderIconKey), m_icons.Images.IndexOfKey(CloudFolderBrowser.sFolderIconKey));
                            tn.Name = folder.FullName;
                            tn.Text = folder.Name;
                            if ((folder.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly) {
                                tn.ForeColor = Color.Gray;
                            }
                            treenode.Nodes.Add(tn);

                            // Recurses to full depth without expanding. Because every call has its
                            // own try, a child that cannot be listed is grayed without stopping
                            // its siblings.
                            ExpandSubDirectory(tn, false);
                        }
                    }
                    if (isexpand) {
                        treenode.Expand();
                    }
                }
                else {
                    throw new InputStreamException(this.GetType().ToString(), "ExpandSubDirectory", "the root path is unavailable");
                }
            }
            catch (ArgumentNullException) {
                // This catch must stay above ArgumentException, because ArgumentNullException
                // derives from it.
                throw new InvalidArgException(this.GetType().ToString(), "ExpandSubDirectory", "the path is null");
            }
            catch (ArgumentException) {
                throw new InputStreamException(this.GetType().ToString(), "ExpandSubDirectory", "the path contains some illegal characters");
            }
            catch (PathTooLongException) {
                throw new InputStreamException(this.GetType().ToString(), "ExpandSubDirectory", "the length of path is too long");
            }
            catch (DirectoryNotFoundException) {
                throw new InvalidArgException(this.GetType().ToString(), "ExpandSubDirectory", "the path is not available");
            }
            catch (SecurityException) {
                // A folder that cannot be listed stays in the tree, grayed and without children.
                treenode.ForeColor = Color.Gray;
            }
            catch (UnauthorizedAccessException) {
                treenode.ForeColor = Color.Gray;
            }
        }

        #region Basic functions
        /// <summary>
        /// Begins the edit node.
        /// </summary>
        /// <param name="tn">The tn.</param>
        private void BeginEditNode(TreeNode tn) {
            // TreeNode.BeginEdit requires LabelEdit to be true, so it is switched on first.
            tvBrowser.LabelEdit = true;
            if (!tn.IsEditing) {
                // The buttons stay disabled until a folder is created or the selection changes.
                SetButtonState(false);
                tn.BeginEdit();
            }
        }

        /// <summary>
        /// Ends the edit node.
        /// </summary>
        private void EndEditNode() {
            tvBrowser.LabelEdit = false;
        }

        /// <summary>
        /// Set the OK and New Foldert Button be Enable or not.
        /// </summary>
        /// <param name="enable">The enable.</param>
        private void SetButtonState(bool enable) {
            btnNewFolder.Enabled = enable;
            btnOK.Enabled = enable;
        }

        /// <summary>
        /// Sets the node icon.
        /// </summary>
        /// <param name="tn">The tn.</param>
        /// <param name="iconIndex">Index of the icon.</param>
        /// <param name="iconSelectIndex">Index of the icon select.</param>
        private void SetNodeIcon(TreeNode tn, int iconIndex, int iconSelectIndex) {
            if (tn == null) {
                return;
            }
            // -1 from IndexOfKey for a missing key leaves the node's default image.
            if (iconIndex < 0 || iconIndex > m_icons.Images.Count) {
                return;
            }
            tn.ImageIndex = iconIndex;
            tn.SelectedImageIndex = iconSelectIndex;
        }

        /// <summary>
        /// Shows the exception.
        /// </summary>
        /// <param name="ex">The ex.</param>
        /// <param name="dealexception">The dealexception.</param>
        /// <param name="treenode">The treenode.</param>
        private void ShowException(ZwException ex, DealExceptionDelegate dealexception, TreeNode treenode) {
            if (ex != null) {
                System.Windows.Forms.MessageBox.Show(ex.Description, ConfigManager.Instance().GetLocalizeString("CloudBrowserWarning"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            if (dealexception != null) {
                // For example, RemoveEditNode removes the node that failed.
                dealexception(treenode);
            }
        }

        /// <summary>
        /// Removes the edit node.
        /// </summary>
        /// <param name="treenode">The treenode.</param>
        /// <returns></returns>
        private bool RemoveEditNode(TreeNode treenode) {
            if (treenode == null) {
                return false;
            }
            // Removes the node from the tree only; the directory on disk is untouched.
            treenode.Remove();
            return true;
        }
        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            // m_icons is not in components, so it is disposed separately.
            if (disposing && m_icons != null) {
                m_icons.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.tvBrowser = new System.Windows.Forms.TreeView();
            this.iconList = new System.Windows.Forms.ImageList(this.components);
            this.btnNewFolder = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // tvBrowser
            // 
            this.tvBrowser.Location = new System.Drawing.Point(12, 12);
            this.tvBrowser.Name = "tvBrowser";
            this.tvBrowser.Size = new System.Drawing.Size(336, 341);
            this.tvBrowser.TabIndex = 0;
            // 
            // btnNewFolder
            // 
            this.btnNewFolder.Location = new System.Drawing.Point(12, 365);
            this.btnNewFolder.Name = "btnNewFolder";
            this.btnNewFolder.Size = new System.Drawing.Size(103, 22);
            this.btnNewFolder.TabIndex = 1;
            this.btnNewFolder.Text = "button1";
            this.btnNewFolder.UseVisualStyleBackColor = true;
            this.btnNewFolder.Click += new System.EventHandler(this.btnNewFolder_Click);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(184, 365);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(79, 21);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "button2";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(269, 365);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(79, 21);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "button3";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // CloudFolderBrowser
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(363, 402);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnNewFolder);
            this.Controls.Add(this.tvBrowser);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CloudFolderBrowser";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "CloudFolderBrowser";
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// components
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// the tree view browser
        /// </summary>
        private System.Windows.Forms.TreeView tvBrowser;
        /// <summary>
        /// the button New Folder
        /// </summary>
        private System.Windows.Forms.Button btnNewFolder;
        /// <summary>
        /// the button OK
        /// </summary>
        private System.Windows.Forms.Button btnOK;
        /// <summary>
        /// the button Cancel
        /// </summary>
        private System.Windows.Forms.Button btnCancel;
        /// <summary>
        /// the image list
        /// </summary>
        private System.Windows.Forms.ImageList iconList;
    }
}
