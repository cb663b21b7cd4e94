/*
 * Serializes the mapStruct built by MapImporter into compiled content, and names the runtime
 * reader and target type that decode it. The binary layout is purely positional: border, a counted
 * tile list, the customer, twelve counted object lists in fixed order, then the timer.
 * GrenadeGame.MapReader must read the same types in exactly this order, or every later value is
 * misread.
 */
using System;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content.Pipeline.Serialization.Compiler;
using GrenadeGame;

namespace MapImporter
{
    [ContentTypeWriter]
    public class MapWriter : ContentTypeWriter<mapStruct>
    {
        /// <summary>
        /// The content manager creates the type named here to deserialize the asset; the
        /// assembly-qualified name lets it load that type from the game assembly.
        /// </summary>
        public override string GetRuntimeReader(TargetPlatform targetPlatform)
        {
            return typeof(GrenadeGame.MapReader).AssemblyQualifiedName;
        }

        /// <summary>
        /// Declares that the loaded asset is a mapStruct, so a runtime Load call must request that
        /// type.
        /// </summary>
        public override String GetRuntimeType(TargetPlatform targetPlatform)
        {
            return typeof(mapStruct).AssemblyQualifiedName;
        }

        /// <summary>
        /// ContentWriter extends BinaryWriter, so each int is written as four little-endian bytes
        /// and each string with a length prefix. levelName is not part of the output.
        /// </summary>
        protected override void Write(ContentWriter output, mapStruct ms)
        {
            output.Write(ms.border.Width);
            output.Write(ms.border.Height);

            // Each list is prefixed by its count so the reader knows how many records follow; an
            // empty array writes 0 and no records. tiles must not be null here, and the importer
            // always allocates it.
            output.Write(ms.tiles.Length);
            for (int i = 0; i < ms.tiles.Length; i++)
            {
                output.Write(ms.tiles[i].X);
                output.Write(ms.tiles[i].Y);
                output.Write(ms.tiles[i].Width);
                output.Write(ms.tiles[i].Height);
                output.Write(ms.tiles[i].type);
            }

            // The customer is written as four fixed ints with no count, because each map holds
            // exactly one.
            output.Write(ms.customer.X);
            output.Write(ms.customer.Y);
            output.Write(ms.customer.hp);
            output.Write(ms.customer.grenadesCount);

            // Lookups use the importer's key strings; a missing key throws KeyNotFoundException
            // and stops the build.
            output.Write(ms.gameObjects["TNT"].Length);
            for (int i = 0; i < ms.gameObjects["TNT"].Length; i++)
            {
                output.Write(ms.gameObjects["TNT"][i].X);
                output.Write(ms.gameObjects["TNT"][i].Y);
            }

            output.Write(ms.gameObjects["FLAME"].Length);
            for (int i = 0; i < ms.gameObjects["FLAME"].Length; i++)
            {
                output.Write(ms.gameObjects["FLAME"][i].X);
                output.Write(ms.gameObjects["FLAME"][i].Y);
            }

            output.Write(ms.gameObjects["SPIKE"].Length);
            for (int i = 0; i < ms.gameObjects["SPIKE"].Length; i++)
            {
                output.Write(ms.gameObjects["SPIKE"][i].X);
                output.Write(ms.gameObjects["SPIKE"][i].Y);
                // type is a string for the five kinds that carry it; BinaryWriter rejects null, so
                // these records must have been imported with a third field.
                output.Write(ms.gameObjects["SPIKE"][i].type);
            }

            output.Write(ms.gameObjects["INVINCIBILITY"].Length);
            for (int i = 0; i < ms.gameObjects["INVINCIBILITY"].Length; i++)
            {
                output.Write(ms.gameObjects["INVINCIBILITY"][i].X);
                output.Write(ms.gameObjects["INVINCIBILITY"][i].Y);
            }

            output.Write(ms.gameObjects["MEDKIT"].Length);
            for (int i = 0; i < ms.gameObjects["MEDKIT"].Length; i++)
            {
                output.Write(ms.gameObjects["MEDKIT"][i].X);
                output.Write(ms.gameObjects["MEDKIT"][i].Y);
            }

            output.Write(ms.gameObjects["JUICE"].Length);
            for (int i = 0; i < ms.gameObjects["JUICE"].Length; i++)
            {
                output.Write(ms.gameObjects["JUICE"][i].X);
                output.Write(ms.gameObjects["JUICE"][i].Y);
            }

            output.Write(ms.gameObjects["FEATHER"].Length);
            for (int i = 0; i < ms.gameObjects["FEATHER"].Length; i++)
            {
                output.Write(ms.gameObjects["FEATHER"][i].X);
                output.Write(ms.gameObjects["FEATHER"][i].Y);
            }

            output.Write(ms.gameObjects["TEDDY"].Length);
            for (int i = 0; i < ms.gameObjects["TEDDY"].Length; i++)
            {
                output.Write(ms.gameObjects["TEDDY"][i].X);
                output.Write(ms.gameObjects["TEDDY"][i].Y);
            }

            output.Write(ms.gameObjects["SCOREITEM"].Length);
            for (int i = 0; i < ms.gameObjects["SCOREITEM"].Length; i++)
            {
                output.Write(ms.gameObjects["SCOREITEM"][i].X);
                output.Write(ms.gameObjects["SCOREITEM"][i].Y);
                output.Write(ms.gameObjects["SCOREITEM"][i].type);
            }

            output.Write(ms.gameObjects["CHAINSAW"].Length);
            for (int i = 0; i < ms.gameObjects["CHAINSAW"].Length; i++)
            {
                output.Write(ms.gameObjects["CHAINSAW"][i].X);
                output.Write(ms.gameObjects["CHAINSAW"][i].Y);
                output.Write(ms.gameObjects["CHAINSAW"][i].type);
            }

            output.Write(ms.gameObjects["TRACTOR"].Length);
            for (int i = 0; i < ms.gameObjects["TRACTOR"].Length; i++)
            {
                output.Write(ms.gameObjects["TRACTOR"][i].X);
                output.Write(ms.gameObjects["TRACTOR"][i].Y);
                output.Write(ms.gameObjects["TRACTOR"][i].type);
            }

            // MANAGER comes last, matching the last object line of the source file.
            output.Write(ms.gameObjects["MANAGER"].Length);
            for (int i = 0; i < ms.gameObjects["MANAGER"].Length; i++)
            {
                output.Write(ms.gameObjects["MANAGER"][i].X);
                output.Write(ms.gameObjects["MANAGER"][i].Y);
                output.Write(ms.gameObjects["MANAGER"][i].type);
            }

            // POZIOM TRUDNOSCI

            output.Write(ms.timer);
        }
    }
}
