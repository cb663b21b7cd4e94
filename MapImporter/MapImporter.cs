/*
 * Turns a sixteen-line text map into a mapStruct for the XNA content pipeline, which then hands it
 * to MapWriter for serialization. Lines are read strictly in order: size, tiles, customer, twelve
 * object lines, then the timer. Within a line, records are separated by commas and their fields by
 * colons. An empty line gives an empty array, or a customer with all fields zero. All objects go
 * into one dictionary under fixed upper-case names, and the writer looks them up by the same
 * strings.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Graphics;
using Microsoft.Xna.Framework;
using System.IO;
using Microsoft.Xna.Framework.Content.Pipeline.Serialization.Compiler;
using GrenadeGame;

namespace MapImporter
{
    /// <summary>
    /// Registers the importer for .txt files in the content pipeline, so any .txt asset built with
    /// it must follow the exact line layout below or parsing throws.
    /// </summary>
    [ContentImporter(".txt", DisplayName = "map Importer")]
    public class MapImporter : ContentImporter<mapStruct>
    {
        /// <summary>
        /// Reads the file in one forward pass with no lookahead, so each line's meaning depends
        /// only on its position. A bad number throws FormatException from int.Parse. A record with
        /// too few fields throws IndexOutOfRangeException. A file with fewer lines makes ReadLine
        /// return null, and the following Split then throws NullReferenceException.
        /// </summary>
        public override mapStruct Import(string filename, ContentImporterContext context)
        {
            mapStruct result = new mapStruct();
            // levelName has no line in the file format and keeps this value.
            result.levelName = "";
            // Filled below with exactly twelve keys; Add would throw ArgumentException if the same
            // key were added twice.
            result.gameObjects = new Dictionary<string, ObjectStruct[]>();

            string line = "";
            string[] data;

            using StreamReader reader = new StreamReader(filename);

            //rozmiar mapy
            line = reader.ReadLine();
            data = line.Split(',');
            // The first line is width,height, so "800,600" gives a border of 800 by 600; any
            // further values on the line are ignored.
            result.border.Width = int.Parse(data[0]);
            result.border.Height = int.Parse(data[1]);

            //sciany i pola mapy
            line = reader.ReadLine();
            data = line.Split(',');
            // An empty line splits into a single empty string, which marks "no tiles". A trailing
            // comma instead leaves an empty last record, and int.Parse fails on it.
            if (data[0].Length > 0)
            {
                result.tiles = new tileStruct[data.Length];
                for (int i = 0; i < (data.Length); i++)
                {
                    // Each tile is X:Y:Width:Height:type, so "0:0:32:64:1" gives a 32 by 64 tile
                    // of type 1 at the origin.
                    string[] atrybutu = data[i].Split(':');
                    // Assigning through the array index works because array elements of a struct
                    // type are variables; copying one into a local first would change only the
                    // copy.
                    result.tiles[i].X = int.Parse(atrybutu[0]);
                    result.tiles[i].Y = int.Parse(atrybutu[1]);
                    result.tiles[i].Width = int.Parse(atrybutu[2]);
                    result.tiles[i].Height = int.Parse(atrybutu[3]);
                    result.tiles[i].type = int.Parse(atrybutu[4]);
                }
            }
            else result.tiles = new tileStruct[0];

            //klient i granaty
            CustomerStruct cust = new CustomerStruct();
            line = reader.ReadLine();
            // The customer line holds one record with no commas, X:Y:hp:grenadesCount, so
            // "100:200:3:5" gives hp 3 and 5 grenades at 100,200.
            data = line.Split(':');
            // On an empty line, cust keeps its default value with all four fields zero, and that
            // value is still stored.
            if (data[0].Length > 0)
            {
                cust.X = int.Parse(data[0]);
                cust.Y = int.Parse(data[1]);
                cust.hp = int.Parse(data[2]);
                cust.grenadesCount = int.Parse(data[3]);
            }
            result.customer = cust;

            //TNT

            line = reader.ReadLine();
            // Object lines use the same comma/colon layout as tiles; TNT records need only X:Y,
            // and any third field is ignored.
            data = line.Split(',');
            ObjectStruct[] objVar;
            if (data[0].Length > 0)
            {
                objVar = new ObjectStruct[(data.Length)];
                for (int i = 0; i < (data.Length); i++)
                {
                    string[] atrybutu = data[i].Split(':');
                    objVar[i].X = int.Parse(atrybutu[0]);
                    objVar[i].Y = int.Parse(atrybutu[1]);
                }
            }
            else objVar = new ObjectStruct[0];
            // This key string must match the one MapWriter looks up, or the writer throws
            // KeyNotFoundException.
            result.gameObjects.Add(@"TNT", objVar);

            //Flame

            line = reader.ReadLine();
            data = line.Split(',');
            ObjectStruct[] objVar1;
            if (data[0].Length > 0)
            {
                objVar1 = new ObjectStruct[(data.Length)];
                for (int i = 0; i < (data.Length); i++)
                {
                    string[] atrybutu = data[i].Split(':');
                    objVar1[i].X = int.Parse(atrybutu[0]);
                    objVar1[i].Y = int.Parse(atrybutu[1]);
                }
            }
            else objVar1 = new ObjectStruct[0];
            result.gameObjects.Add(@"FLAME", objVar1);

            //Spike

            line = reader.ReadLine();
            data = line.Split(',');
            ObjectStruct[] objVar2;
            if (data[0].Length > 0)
            {
                objVar2 = new ObjectStruct[(data.Length)];
                for (int i = 0; i < (data.Length); i++)
                {
                    string[] atrybutu = data[i].Split(':');
                    objVar2[i].X = int.Parse(atrybutu[0]);
                    objVar2[i].Y = int.Parse(atrybutu[1]);
                    // SPIKE records need a third field, stored as an unparsed string; a two-field
                    // record throws here.
                    objVar2[i].type = atrybutu[2];
                }
            }
            else objVar2 = new ObjectStruct[0];
            result.gameObjects.Add(@"SPIKE", objVar2);

            //Invinc

            line = reader.ReadLine();
            data = line.Split(',');
            ObjectStruct[] objVar3;
            if (data[0].Length > 0)
            {
                objVar3 = new ObjectStruct[(data.Length)];
                for (int i = 0; i < (data.Length); i++)
                {
                    string[] atrybutu = data[i].Split(':');
                    objVar3[i].X = int.Parse(atrybutu[0]);
                    objVar3[i].Y = int.Parse(atrybutu[1]);
                }
            }
            else objVar3 = new ObjectStruct[0];
            // Stored under the full word INVINCIBILITY, which the writer must use verbatim.
            result.gameObjects.Add(@"INVINCIBILITY", objVar3);

            //Medkit

            line = reader.ReadLine();
            data = line.Split(',');
            ObjectStruct[] objVar4;
            if (data[0].Length > 0)
            {
                objVar4 = new ObjectStruct[(data.Length)];
                for (int i = 0; i < (data.Length); i++)
                {
                    string[] atrybutu = data[i].Split(':');
                    objVar4[i].X = int.Parse(atrybutu[0]);
                    objVar4[i].Y = int.Parse(atrybutu[1]);
                }
            }
            else objVar4 = new ObjectStruct[0];
            result.gameObjects.Add(@"MEDKIT", objVar4);

            //Juice

            line = reader.ReadLine();
            data = line.Split(',');
            ObjectStruct[] objVar5;
            if (data[0].Length > 0)
            {
                objVar5 = new ObjectStruct[(data.Length)];
                for (int i = 0; i < (data.Length); i++)
                {
                    string[] atrybutu = data[i].Split(':');
                    objVar5[i].X = int.Parse(atrybutu[0]);
                    objVar5[i].Y = int.Parse(atrybutu[1]);
                }
            }
            else objVar5 = new ObjectStruct[0];
            result.gameObjects.Add(@"JUICE", objVar5);

            //Feather

            line = reader.ReadLine();
            data = line.Split(',');
            ObjectStruct[] objVar6;
            if (data[0].Length > 0)
            {
                objVar6 = new ObjectStruct[(data.Length)];
                for (int i = 0; i < (data.Length); i++)
                {
                    string[] atrybutu = data[i].Split(':');
                    objVar6[i].X = int.Parse(atrybutu[0]);
                    objVar6[i].Y = int.Parse(atrybutu[1]);
                }
            }
            else objVar6 = new ObjectStruct[0];
            result.gameObjects.Add(@"FEATHER", objVar6);

            //Teddy

            line = reader.ReadLine();
            data = line.Split(',');
            ObjectStruct[] objVar7;
            if (data[0].Length > 0)
            {
                objVar7 = new ObjectStruct[(data.Length)];
                for (int i = 0; i < (data.Length); i++)
                {
                    string[] atrybutu = data[i].Split(':');
                    objVar7[i].X = int.Parse(atrybutu[0]);
                    objVar7[i].Y = int.Parse(atrybutu[1]);
                }
            }
            else objVar7 = new ObjectStruct[0];
            result.gameObjects.Add(@"TEDDY", objVar7);

            //ScoreITEM

            line = reader.ReadLine();
            data = line.Split(',');
            ObjectStruct[] objVar8;
            if (data[0].Length > 0)
            {
                objVar8 = new ObjectStruct[(data.Length)];
                for (int i = 0; i < (data.Length); i++)
                {
                    string[] atrybutu = data[i].Split(':');
                    objVar8[i].X = int.Parse(atrybutu[0]);
                    objVar8[i].Y = int.Parse(atrybutu[1]);
                    // SCOREITEM, like SPIKE, CHAINSAW, TRACTOR and MANAGER, needs the third type
                    // field; the other seven kinds leave type null.
                    objVar8[i].type = atrybutu[2];
                }
            }
            else objVar8 = new ObjectStruct[0];
            result.gameObjects.Add(@"SCOREITEM", objVar8);

            //Chainsaw

            line = reader.ReadLine();
            data = line.Split(',');
            ObjectStruct[] objVar9;
            if (data[0].Length > 0)
            {
                objVar9 = new ObjectStruct[(data.Length)];
                for (int i = 0; i < (data.Length); i++)
                {
                    string[] atrybutu = data[i].Split(':');
                    objVar9[i].X = int.Parse(atrybutu[0]);
                    objVar9[i].Y = int.Parse(atrybutu[1]);
                    objVar9[i].type = atrybutu[2];
                }
            }
            else objVar9 = new ObjectStruct[0];
            result.gameObjects.Add(@"CHAINSAW", objVar9);

            //Tractor

            line = reader.ReadLine();
            data = line.Split(',');
            ObjectStruct[] objVar10;
            if (data[0].Length > 0)
            {
                objVar10 = new ObjectStruct[(data.Length)];
                for (int i = 0; i < (data.Length); i++)
                {
                    string[] atrybutu = data[i].Split(':');
                    objVar10[i].X = int.Parse(atrybutu[0]);
                    objVar10[i].Y = int.Parse(atrybutu[1]);
                    objVar10[i].type = atrybutu[2];
                }
            }
            else objVar10 = new ObjectStruct[0];
            result.gameObjects.Add(@"TRACTOR", objVar10);

            // The last object line, stored under MANAGER, whose records also take X:Y:type.
            line = reader.ReadLine();
            data = line.Split(',');
            ObjectStruct[] objVar11;
            if (data[0].Length > 0)
            {
                objVar11 = new ObjectStruct[(data.Length)];
                for (int i = 0; i < (data.Length); i++)
                {
                    string[] atrybutu = data[i].Split(':');
                    objVar11[i].X = int.Parse(atrybutu[0]);
                    objVar11[i].Y = int.Parse(atrybutu[1]);
                    objVar11[i].type = atrybutu[2];
                }
            }
            else objVar11 = new ObjectStruct[0];
            result.gameObjects.Add(@"MANAGER", objVar11);

            // POZIOM TRUDNOSCI

            result.timer = int.Parse(reader.ReadLine());

            reader.Close();

            // The struct is returned by value, but its arrays and dictionary are references, so
            // the writer receives these same collections.
            return result;
        }
    }
}
