/*
 * Loads sprites from Resources under a base path into a name-keyed dictionary and returns them by
 * name or by position. The constructor loads the given names and makes the first one the default.
 * Later Add calls load more sprites, and CheckNull logs names whose resource was not found.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TorsaRen 
{
	public class SpritePool 
	{
        private string defaultSpriteName;
	    private string filePath;

        public SpritePool (string path, params string[] fileNames)
		{
			// The path is prepended to each file name by plain concatenation, so any folder
			// separator must be part of it.
			filePath = path;
			
			Icons = new Dictionary<string, Sprite>();

		    Add (fileNames);

		    if (fileNames != null && fileNames.Length > 0)
		        defaultSpriteName = fileNames[0];
		}

        public Sprite Default => Icons[defaultSpriteName];

        public Dictionary<string, Sprite> Icons { get; private set; }

        /// <summary>
        /// Rebuilt on every access, in the dictionary's enumeration order.
        /// </summary>
        private List<string> idsInOrder
        {
            get
            {
                List<string> l = new List<string>();
                foreach(string k in Icons.Keys)
                    l.Add(k);
                return l; 
            }
        }

        /// <summary>
        /// Reusing a name replaces its sprite. A name with no matching resource is stored as null
        /// rather than skipped.
        /// </summary>
        public void Add(params string[] fileNames)
        {
            foreach(string i in fileNames)
                Icons[i] = Resources.Load<Sprite>(filePath + i);
        }
        
        /// <summary>
        /// Loads from the given path instead of the pool's own path.
        /// </summary>
        public void Add(bool overrideFilePath, string path, params string[] fileNames)
        {
            foreach(string i in fileNames)
                Icons[i] = Resources.Load<Sprite>(path + i);
        }

		public void CheckNull()
		{
			foreach (KeyValuePair<string, Sprite> entry in Icons)
				if (entry.Value == null)
					Debug.Log ("Sprite " + entry.Key + " is missing (null) at " + filePath);
		}

		/// <summary>
		/// Returns null for unknown ids, and also for names whose resource failed to load.
		/// </summary>
		public Sprite Get(string id)
		{
			if (Icons.ContainsKey(id))
                return Icons[id];

		    return null;
		}

        /// <summary>
        /// The index refers to the key order of idsInOrder; an index out of range throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public Sprite Get(int index)
        {
            return Get(idsInOrder[index]);
        }

	    public override string ToString()
	    {
	        string str = "Icons dictionnary is null";

	        if (Icons != null)
	        {
	            str = "SpritePool:Icons contains:";

                foreach(KeyValuePair<string,Sprite> pair in Icons)
                    str += "\n" + pair.Key + " = " + pair.Value;
	        }

	        return str;
	    }
	}
}
