// Stand-in for the host program's document access (AspenTech.Adb): a document is a tree of
// elements, walked by dotted paths, and a units provider gives the display units of a unit row.
namespace AspenTech.Adb.Interfaces
{
    using System.Collections.Generic;
    using AspenTech.Adb.AdsAccessor;

    public interface IAdbTop
    {
        AccessorElement Root { get; }
    }

    public interface IAccessor
    {
        void Attach(IAdbTop adbTop);

        AccessorElement ObjectAtPath(AccessorElement start, string path);

        List<AccessorElement> Children(AccessorElement element);

        int NumberOfChildren(AccessorElement element);
    }

    public interface IAdbUnitsProvider
    {
        string GetDefaultDisplayUnits(int unitrow);
    }
}

namespace AspenTech.Adb.AdsAccessor
{
    using System.Collections.Generic;
    using AspenTech.Adb.Interfaces;

    public class AccessorElement
    {
        public string attribute;
        public object value;
        public int unitrow;
        public string cxsPath;
        public readonly List<AccessorElement> children = new List<AccessorElement>();
    }

    /// <summary>
    /// A document, filled by the host.
    /// </summary>
    public class AdbTop : IAdbTop
    {
        public AccessorElement Root { get; } = new AccessorElement();

        /// <summary>
        /// Walks the dotted path from the root, adding the elements that are missing, and gives
        /// the last one.
        /// </summary>
        public AccessorElement Add(string path)
        {
            AccessorElement element = Root;
            foreach (string segment in path.Split('.'))
            {
                AccessorElement child = element.children.Find(c => c.attribute == segment);
                if (child == null)
                {
                    child = new AccessorElement { attribute = segment };
                    element.children.Add(child);
                }
                element = child;
            }
            return element;
        }
    }

    /// <summary>
    /// Reads the attached document. In a path, a segment "#n" is the n-th child (from 0), any
    /// other segment the child whose attribute equals it; a path that leads nowhere gives null.
    /// </summary>
    public class Accessor : IAccessor
    {
        private IAdbTop _adbTop;

        public void Attach(IAdbTop adbTop)
        {
            _adbTop = adbTop;
        }

        public AccessorElement ObjectAtPath(AccessorElement start, string path)
        {
            AccessorElement element = start ?? _adbTop?.Root;
            foreach (string segment in path.Split('.'))
            {
                if (element == null)
                {
                    return null;
                }
                int index;
                if (segment.StartsWith("#") && int.TryParse(segment.Substring(1), out index))
                {
                    element = index >= 0 && index < element.children.Count ? element.children[index] : null;
                }
                else
                {
                    element = element.children.Find(c => c.attribute == segment);
                }
            }
            return element;
        }

        public List<AccessorElement> Children(AccessorElement element)
        {
            return element == null ? new List<AccessorElement>() : element.children;
        }

        public int NumberOfChildren(AccessorElement element)
        {
            return Children(element).Count;
        }
    }

    /// <summary>
    /// Gives the display units the host set for each unit row, or an empty string.
    /// </summary>
    public class AdbUnitsProvider : IAdbUnitsProvider
    {
        private readonly Dictionary<int, string> _displayUnits;

        public AdbUnitsProvider(Dictionary<int, string> displayUnits)
        {
            _displayUnits = displayUnits;
        }

        public string GetDefaultDisplayUnits(int unitrow)
        {
            string units;
            return _displayUnits.TryGetValue(unitrow, out units) ? units : string.Empty;
        }
    }
}
