/*
 * Builds a tree of folders and files addressed by Guid paths: folders are indexed by the path's
 * ids joined with "/", and files by their own Guid. AddFolder looks up the parent by the path
 * minus its last id, so parents must be added before their children, and a one-id path makes the
 * folder the root. AddFile and OpenFolder both need the folder's full path to be registered
 * already, and OpenFolder also makes it the current folder. CreateItem is the hook where
 * ExtendedResourceTree substitutes its own file node. GetRootItem and GetCurrentItem look up the
 * file whose id equals a folder's id.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// フォルダとファイルのツリー
/// </summary>
public partial class ResourceTree : TreeBase
{
    /// <summary>
    /// Key is the whole path joined by JoinIds, such as "A/B" for ids A and B.
    /// </summary>
    private Dictionary<string, ResourceTree.Folder> folders;
    /// <summary>
    /// Keyed by file id; Dictionary.Add throws ArgumentException on a duplicate id.
    /// </summary>
    private Dictionary<Guid, ResourceTree.FileItem> files;
    private ResourceTree.Folder rootFolder;
    /// <summary>
    /// Set only by OpenFolder; null until the first open.
    /// </summary>
    private ResourceTree.Folder currentFolder;
    private Guid id;

    public ResourceTree()
    {
        folders = new Dictionary<string, ResourceTree.Folder>();
        files = new Dictionary<Guid, ResourceTree.FileItem>();
    }

    /// <summary>
    /// ルートからの ID パスにフォルダを追加する。ID が一つのパスはルートフォルダになる
    /// </summary>
    internal void AddFolder(Guid[] path, string name, int itemId)
    {
        ResourceTree.Folder parent = null;

        // With one id the parent stays null and the folder becomes the root; an empty path throws
        // IndexOutOfRangeException at path[path.Length - 1].
        if (path.Length > 1)
        {
            // Uses the first Length - 1 ids as the parent's key; a parent that was never added
            // throws KeyNotFoundException.
            parent = folders[JoinIds(path, path.Length - 1)];
        }

        ResourceTree.Folder folder = new ResourceTree.Folder(this, parent, name, itemId, path[path.Length - 1]);
        // A duplicate path throws here, before the folder is linked to a parent or made the root.
        folders.Add(JoinIds(path), folder);

        if (parent == null)
        {
            // Each one-id path replaces rootFolder, so the last one added is the root.
            rootFolder = folder;
        }
        else
        {
            parent.Children.Add(folder);
        }
    }

    /// <summary>
    /// ID パスのフォルダにファイルを追加する
    /// </summary>
    internal void AddFile(Guid[] path, string name, int itemId, Guid fileId)
    {
        // Throws KeyNotFoundException if the folder's path was never added.
        ResourceTree.Folder folder = folders[JoinIds(path)];
        ResourceTree.FileItem item = CreateItem(folder, name, itemId, fileId);
        // The item joins the folder before files.Add, so a duplicate fileId throws after the item
        // is already in Children.
        folder.Children.Add(item);
        files.Add(fileId, item);
    }

    /// <summary>
    /// ID パスのフォルダを開き、カレントフォルダにする
    /// </summary>
    internal void OpenFolder(Guid[] path)
    {
        currentFolder = folders[JoinIds(path)];
        // Counts the opens of this folder; opening another folder leaves this count unchanged.
        currentFolder.openCount++;
    }

    private static string JoinIds(Guid[] ids)
    {
        return JoinIds(ids, ids.Length);
    }

    /// <summary>
    /// 先頭から count 個の ID を "/" で連結する
    /// </summary>
    private static string JoinIds(Guid[] ids, int count)
    {
        int i;
        System.Text.StringBuilder builder = new System.Text.StringBuilder();

        // With count 0 there is no first id to append, so the result is empty.
        if (count == 0)
        {
            return "";
        }

        // Guid.ToString uses the hyphenated form; for ids {A, B, C} and count 2 the result is
        // "A/B", the parent key of path {A, B, C}.
        builder.Append(ids[0].ToString());

        for (i = 1; i < count; i++)
        {
            builder.Append("/");
            builder.Append(ids[i].ToString());
        }

        return builder.ToString();
    }

    /// <summary>
    /// ファイルのノードを作成する
    /// </summary>
    private protected virtual ResourceTree.FileItem CreateItem(ResourceTree.Folder parent, string name, int itemId, Guid fileId)
    {
        // Virtual so a subclass can return a derived node; AddFile stores whatever it returns.
        return new ResourceTree.FileItem(parent, name, itemId, fileId);
    }

    /// <summary>
    /// The file item standing for a folder, found by the folder's id; null without a folder or item.
    /// </summary>
    private ResourceTree.FileItem FindItem(ResourceTree.Folder folder)
    {
        ResourceTree.FileItem item = null;
        if (folder != null)
        {
            // Finds something only when a file was added with the same Guid as the folder's id;
            // otherwise item stays null.
            files.TryGetValue(folder.FolderId, out item);
        }
        return item;
    }

    /// <summary>
    /// The context argument is not used; the result depends only on rootFolder.
    /// </summary>
    private ResourceTree.FileItem ResolveRootItem(ItemBase context)
    {
        return FindItem(rootFolder);
    }

    private ResourceTree.FileItem ResolveCurrentItem(ItemBase context)
    {
        return FindItem(currentFolder);
    }

    /// <summary>
    /// Null when no root exists or no file shares the root folder's id.
    /// </summary>
    public ResourceTree.FileItem GetRootItem()
    {
        return ResolveRootItem((ItemBase)null);
    }

    public ResourceTree.FileItem GetCurrentItem()
    {
        return ResolveCurrentItem((ItemBase)null);
    }

    public Guid Id
    {
        get
        {
            return id;
        }
        set
        {
            id = value;
        }
    }

    public ResourceTree.Folder RootFolder
    {
        get
        {
            return rootFolder;
        }
    }

    public ResourceTree.Folder CurrentFolder
    {
        get
        {
            return currentFolder;
        }
    }

    /// <summary>
    /// ツリーのノード
    /// </summary>
    public class Entry
    {
        private string name;
        private ResourceTree.Folder parent;
        private int id;

        /// <summary>
        /// The constructor is private protected, so only nested types such as Folder and FileItem
        /// create entries.
        /// </summary>
        private protected Entry(ResourceTree.Folder parent, string name, int id)
        {
            this.parent = parent;
            this.name = name;
            this.id = id;
        }

        public ResourceTree.Folder Parent
        {
            get
            {
                return parent;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
        }

        public int Id
        {
            get
            {
                return id;
            }
        }
    }

    /// <summary>
    /// 子ノードを持つフォルダ
    /// </summary>
    public class Folder : ResourceTree.Entry
    {
        /// <summary>
        /// Back reference to the owning tree, set once in the constructor.
        /// </summary>
        private ResourceTree tree;
        private List<ResourceTree.Entry> children;
        private Guid folderId;
        internal int openCount;

        internal ResourceTree Tree
        {
            get
            {
                return tree;
            }
        }

        internal Folder(ResourceTree tree, ResourceTree.Folder parent, string name, int id, Guid folderId)
            : base(parent, name, id)
        {
            this.tree = tree;
            children = new List<ResourceTree.Entry>();
            // Starts at 0; OpenFolder increments it.
            this.openCount = 0;
            this.folderId = folderId;
        }

        public List<ResourceTree.Entry> Children
        {
            get
            {
                return children;
            }
        }

        public Guid FolderId
        {
            get
            {
                return folderId;
            }
        }
    }

    /// <summary>
    /// ファイルのノード
    /// </summary>
    public class FileItem : ResourceTree.Entry
    {
        internal Guid fileId;
        /// <summary>
        /// Starts at 0 and no member shown here changes it.
        /// </summary>
        internal int readCount;

        internal FileItem(ResourceTree.Folder parent, string name, int id, Guid fileId)
            : base(parent, name, id)
        {
            readCount = 0;
            this.fileId = fileId;
        }

        /// <summary>
        /// 同じ参照、または同じファイル ID であれば true を返す
        /// </summary>
        public static bool SameFile(ResourceTree.FileItem left, ResourceTree.FileItem right)
        {
            // The reference test also covers both being null, which returns true.
            if ((object)left == (object)right)
            {
                return true;
            }

            // Exactly one null argument gives false.
            if (left == null || right == null)
            {
                return false;
            }

            // Only file ids are compared; name, id and parent are ignored.
            return left.fileId == right.fileId;
        }

        /// <summary>
        /// Named static methods, not operators, so == on two FileItems still compares references.
        /// </summary>
        public static bool Equal(ResourceTree.FileItem left, ResourceTree.FileItem right)
        {
            return SameFile(left, right);
        }

        public static bool NotEqual(ResourceTree.FileItem left, ResourceTree.FileItem right)
        {
            return !SameFile(left, right);
        }
    }
}

/// <summary>
/// アクセスレベル付きのファイルノードを作るツリー
/// </summary>
public partial class ExtendedResourceTree : ResourceTree
{
    /// <summary>
    /// Makes every file that AddFile creates in this tree an ExtendedFileItem.
    /// </summary>
    private protected override ResourceTree.FileItem CreateItem(ResourceTree.Folder parent, string name, int itemId, Guid fileId)
    {
        return new ExtendedResourceTree.ExtendedFileItem(parent, name, itemId, fileId);
    }

    public partial class ExtendedFileItem : ResourceTree.FileItem
    {
        private AccessLevel accessLevel;

        internal ExtendedFileItem(ResourceTree.Folder parent, string name, int id, Guid fileId)
            : base(parent, name, id, fileId)
        {
        }

        /// <summary>
        /// Returns the field's current value; no member shown here sets it.
        /// </summary>
        public AccessLevel AccessLevel
        {
            get
            {
                return accessLevel;
            }
        }
    }
}
