// Stand-in for Enterprise Architect's interop assembly (Interop.EA), which ships only with EA on Windows.
// It holds only what the add-in and the example host call: a repository with or without an open project,
// its context item, and the output window, whose lines are printed to standard output.
using System;

namespace EA
{
    /// <summary>
    /// The kinds of model object that EA names as the context item.
    /// </summary>
    public enum ObjectType
    {
        otNone,
        otPackage,
        otModel
    }

    /// <summary>
    /// A collection of model objects.
    /// </summary>
    public class Collection
    {
    }

    /// <summary>
    /// The repository EA hands to the add-in.
    /// </summary>
    public class Repository
    {
        private readonly bool blnProjectOpen;
        private readonly ObjectType enmContextItemType;

        /// <summary>
        /// A repository with a project open or not, and the type of the item selected in it.
        /// </summary>
        public Repository(bool blnProjectOpen, ObjectType enmContextItemType)
        {
            this.blnProjectOpen = blnProjectOpen;
            this.enmContextItemType = blnProjectOpen ? enmContextItemType : ObjectType.otNone;
        }

        /// <summary>
        /// The models of the open project; as in EA, it throws while no project is open.
        /// </summary>
        public Collection Models
        {
            get
            {
                if (!blnProjectOpen)
                {
                    throw new InvalidOperationException("No project is open");
                }
                return new Collection();
            }
        }

        public ObjectType GetContextItemType()
        {
            return enmContextItemType;
        }

        public ObjectType GetContextItem(out object Item)
        {
            Item = null;
            return enmContextItemType;
        }

        public void CreateOutputTab(string Name)
        {
        }

        public void ClearOutput(string Name)
        {
        }

        public void EnsureOutputVisible(string Name)
        {
        }

        public void WriteOutput(string Name, string Output, int ID)
        {
            Console.WriteLine("[" + Name + "] " + Output);
        }
    }
}
