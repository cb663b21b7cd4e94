/*
 * Reads a map asset from the content pipeline's binary stream into a mapStruct. Fields come in a
 * fixed order: border size, the tile list, the customer's start, then one count-prefixed list for
 * each object kind, each stored in a dictionary under a fixed key, and finally the timer. Every
 * value is a 32-bit integer except the strings that end spike, score item, chainsaw, tractor and
 * manager entries. The writer must emit exactly this order and these types, or every later field
 * is misread.
 */
using Microsoft.Xna.Framework.Content;

namespace GrenadeGame
{
    /// <summary>
    /// This class will be instantiated by the XNA Framework Content Pipeline
    /// to read the specified data type from binary .xnb format.
    /// 
    /// Unlike the other Content Pipeline support classes, this should
    /// be a part of your main game project, and not the Content Pipeline
    /// Extension Library project.
    /// </summary>
    public class MapReader : ContentTypeReader<MapImporter.mapStruct>
    {
        /// <summary>
        /// existingInstance is ignored and a new map is built on each call. levelName starts empty
        /// and is never read from the stream.
        /// </summary>
        protected override MapImporter.mapStruct Read(ContentReader input, MapImporter.mapStruct existingInstance)
        {
            MapImporter.mapStruct theMap = new MapImporter.mapStruct();
            theMap.levelName = "";
            theMap.gameObjects = new System.Collections.Generic.Dictionary<string, MapImporter.ObjectStruct[]>();
            // Border width comes first, then height.
            theMap.border.Width = input.ReadInt32();
            theMap.border.Height = input.ReadInt32();
            // The tile count comes first, followed by five integers per tile: X, Y, width, height
            // and type. A count of zero gives an empty array.
            int tilesSize = input.ReadInt32();
            theMap.tiles = new MapImporter.tileStruct[tilesSize];
            int i;
            for(i = 0 ;i <tilesSize; i++)
            {
                theMap.tiles[i].X = input.ReadInt32();
                theMap.tiles[i].Y = input.ReadInt32();
                theMap.tiles[i].Width = input.ReadInt32();
                theMap.tiles[i].Height = input.ReadInt32();
                theMap.tiles[i].type = input.ReadInt32();
            }
            // Customer start data: X, Y, hit points and grenade count, in that order.
            theMap.customer.X = input.ReadInt32();
            theMap.customer.Y = input.ReadInt32();
            theMap.customer.hp = input.ReadInt32();
            theMap.customer.grenadesCount = input.ReadInt32();
            // TNTsize is reused as the count for every list that follows. Each list is a count
            // followed by that many entries; for example, two TNT crates are stored as 2, X1, Y1,
            // X2, Y2.
            int TNTsize = input.ReadInt32();
            MapImporter.ObjectStruct[] TNTitems = new MapImporter.ObjectStruct[TNTsize];
            int j;
            for (j=0; j < TNTsize; j++)
            {
                TNTitems[j].X = input.ReadInt32();
                TNTitems[j].Y = input.ReadInt32();
            }
            // Dictionary.Add throws on a duplicate key, but each key here is added only once.
            theMap.gameObjects.Add("TNT", TNTitems);
            TNTsize = input.ReadInt32();
            MapImporter.ObjectStruct[] FLAMEitems = new MapImporter.ObjectStruct[TNTsize];
            int q;
            for (q = 0; q < TNTsize; q++)
            {
                FLAMEitems[q].X = input.ReadInt32();
                FLAMEitems[q].Y = input.ReadInt32();
            }
            theMap.gameObjects.Add("FLAME", FLAMEitems);
            TNTsize = input.ReadInt32();
            MapImporter.ObjectStruct[] SPIKEitems = new MapImporter.ObjectStruct[TNTsize];
            int k;
            for (k = 0; k < TNTsize; k++)
            {
                // Spike entries add a string after X and Y, which is stored in type. Lists without
                // this string leave type at its default.
                SPIKEitems[k].X = input.ReadInt32();
                SPIKEitems[k].Y = input.ReadInt32();
                SPIKEitems[k].type = input.ReadString();
            }
            theMap.gameObjects.Add("SPIKE", SPIKEitems);
            TNTsize = input.ReadInt32();
            MapImporter.ObjectStruct[] INVINCIBILITYitems = new MapImporter.ObjectStruct[TNTsize];
            int g;
            for (g = 0; g < TNTsize; g++)
            {
                INVINCIBILITYitems[g].X = input.ReadInt32();
                INVINCIBILITYitems[g].Y = input.ReadInt32();
            }
            // The invincibility, medkit, juice, feather and teddy lists hold coordinates only, two
            // integers per entry.
            theMap.gameObjects.Add("INVINCIBILITY", INVINCIBILITYitems);
            TNTsize = input.ReadInt32();
            MapImporter.ObjectStruct[] MEDKITitems = new MapImporter.ObjectStruct[TNTsize];
            int a;
            for (a = 0; a < TNTsize; a++)
            {
                MEDKITitems[a].X = input.ReadInt32();
                MEDKITitems[a].Y = input.ReadInt32();
            }
            theMap.gameObjects.Add("MEDKIT", MEDKITitems);
            TNTsize = input.ReadInt32();
            MapImporter.ObjectStruct[] JUICEitems = new MapImporter.ObjectStruct[TNTsize];
            int c;
            for (c = 0; c < TNTsize; c++)
            {
                JUICEitems[c].X = input.ReadInt32();
                JUICEitems[c].Y = input.ReadInt32();
            }
            theMap.gameObjects.Add("JUICE", JUICEitems);
            TNTsize = input.ReadInt32();
            MapImporter.ObjectStruct[] FEATHERitems = new MapImporter.ObjectStruct[TNTsize];
            int f;
            for (f = 0; f < TNTsize; f++)
            {
                FEATHERitems[f].X = input.ReadInt32();
                FEATHERitems[f].Y = input.ReadInt32();
            }
            theMap.gameObjects.Add("FEATHER", FEATHERitems);
            TNTsize = input.ReadInt32();
            MapImporter.ObjectStruct[] TEDDYitems = new MapImporter.ObjectStruct[TNTsize];
            int l;
            for (l = 0; l < TNTsize; l++)
            {
                TEDDYitems[l].X = input.ReadInt32();
                TEDDYitems[l].Y = input.ReadInt32();
            }
            theMap.gameObjects.Add("TEDDY", TEDDYitems);
            TNTsize = input.ReadInt32();
            MapImporter.ObjectStruct[] SCOREITEMitems = new MapImporter.ObjectStruct[TNTsize];
            int d;
            for (d = 0; d < TNTsize; d++)
            {
                // Like spike entries, score item entries end with a string.
                SCOREITEMitems[d].X = input.ReadInt32();
                SCOREITEMitems[d].Y = input.ReadInt32();
                SCOREITEMitems[d].type = input.ReadString();
            }
            theMap.gameObjects.Add("SCOREITEM", SCOREITEMitems);
            TNTsize = input.ReadInt32();
            MapImporter.ObjectStruct[] CHAINSAWitems = new MapImporter.ObjectStruct[TNTsize];
            int m;
            for (m = 0; m < TNTsize; m++)
            {
                // Chainsaw, tractor and manager entries also end with a string.
                CHAINSAWitems[m].X = input.ReadInt32();
                CHAINSAWitems[m].Y = input.ReadInt32();
                CHAINSAWitems[m].type = input.ReadString();
            }
            theMap.gameObjects.Add("CHAINSAW", CHAINSAWitems);
            TNTsize = input.ReadInt32();
            MapImporter.ObjectStruct[] TRACTORitems = new MapImporter.ObjectStruct[TNTsize];
            int e;
            for (e = 0; e < TNTsize; e++)
            {
                TRACTORitems[e].X = input.ReadInt32();
                TRACTORitems[e].Y = input.ReadInt32();
                TRACTORitems[e].type = input.ReadString();
            }
            theMap.gameObjects.Add("TRACTOR", TRACTORitems);
            TNTsize = input.ReadInt32();
            MapImporter.ObjectStruct[] MANAGERitems = new MapImporter.ObjectStruct[TNTsize];
            
            for (int n = 0; n < TNTsize; n++)
            {
                MANAGERitems[n].X = input.ReadInt32();
                MANAGERitems[n].Y = input.ReadInt32();
                MANAGERitems[n].type = input.ReadString();
            }
            // Managers are the last object list, which makes twelve object kinds in all.
            theMap.gameObjects.Add("MANAGER", MANAGERitems);
            // The timer is the final integer. Reading it last keeps the stream position matched to
            // the writer's final field.
            theMap.timer = input.ReadInt32();
            return theMap;
        }
    }
}
