using UnityEngine;
using System.Collections.Generic;

namespace battle
{
    /// <summary>
    /// The models that fight on one side of a battle, in the order they joined.
    /// </summary>
    public class Team
    {
        private int _ID;
        private List<GameObject> _members = new List<GameObject>();

        public Team(int id)
        {
            _ID = id;
        }

        public int ID
        {
            get { return _ID; }
        }

        public void Add(GameObject gObj)
        {
            _members.Add(gObj);
        }

        public GameObject[] GetAllMembers()
        {
            return _members.ToArray();
        }
    }
}
