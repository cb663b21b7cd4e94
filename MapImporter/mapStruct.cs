/*
 * Plain data structs shared by importer and writer: a map bundles its size, tiles, customer,
 * per-kind object arrays and timer.
 */
using System.Collections.Generic;


namespace MapImporter
{
    public struct mapStruct
    {
        public borderStruct border;
        public tileStruct[] tiles;
        public CustomerStruct customer;
        /// <summary>
        /// Keyed by upper-case kind names; all kinds share ObjectStruct, with type filled only for
        /// some.
        /// </summary>
        public Dictionary<string, ObjectStruct[]> gameObjects;
        public int timer;
        public string levelName;
    }

    public struct tileStruct
    {
        public int X;
        public int Y;
        public int Width;
        public int Height;
        public int type;
    }

    public struct CustomerStruct
    {
        public int X;
        public int Y;
        public int hp;
        public int grenadesCount;
    }

    public struct ObjectStruct {
        public int X;
        public int Y;
        public string type;
    }

    public struct borderStruct
    {
        public int Width;
        public int Height;
    }
}
