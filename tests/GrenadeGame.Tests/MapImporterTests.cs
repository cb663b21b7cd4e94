/*
 * Tests MapImporter's line format and checks that every level file reads back the same from the
 * compiled content. The file has one line each for the border width and height, the tiles as
 * X:Y:Width:Height:type, and the customer as X:Y:hp:grenades. It continues with comma-separated
 * objects for TNT, FLAME, SPIKE, INVINCIBILITY, MEDKIT, JUICE, FEATHER, TEDDY, SCOREITEM,
 * CHAINSAW, TRACTOR and MANAGER, and ends with the timer.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using MapImporter;
using Xunit;

namespace GrenadeGame.Tests
{
    public class MapImporterTests
    {
        [Fact]
        public void ImportReadsEveryKindOfObjectAndEmptyLines()
        {
            // The blank line gives FLAME an empty array instead of shifting the later kinds up,
            // and a third field is kept as the type string.
            mapStruct map = Play.Import("1600,800\n40:500:400:40:1,0:0:40:40:0\n300:510:100:8\n100:476,200:476\n\n280:480:90\n1:2\n3:4\n5:6\n7:8\n9:10\n11:12:Pizza,13:14:Cat\n15:16:Left\n17:18:Right\n19:20:Stationary\n150\n");
            Assert.Equal(1600, map.border.Width);
            Assert.Equal(800, map.border.Height);
            Assert.Equal(2, map.tiles.Length);
            Assert.Equal(new[] { 40, 500, 400, 40, 1 }, new[] { map.tiles[0].X, map.tiles[0].Y, map.tiles[0].Width, map.tiles[0].Height, map.tiles[0].type });
            Assert.Equal(new[] { 300, 510, 100, 8 }, new[] { map.customer.X, map.customer.Y, map.customer.hp, map.customer.grenadesCount });
            Assert.Equal(2, map.gameObjects["TNT"].Length);
            Assert.Empty(map.gameObjects["FLAME"]);
            Assert.Equal("90", map.gameObjects["SPIKE"][0].type);
            Assert.Equal(new[] { 1, 3, 5, 7, 9 }, new[] { "INVINCIBILITY", "MEDKIT", "JUICE", "FEATHER", "TEDDY" }.Select(kind => map.gameObjects[kind][0].X));
            Assert.Equal(new[] { "Pizza", "Cat" }, map.gameObjects["SCOREITEM"].Select(item => item.type));
            Assert.Equal(new[] { "Left", "Right", "Stationary" }, new[] { "CHAINSAW", "TRACTOR", "MANAGER" }.Select(kind => map.gameObjects[kind][0].type));
            Assert.Equal(150, map.timer);
        }

        [Fact]
        public void AMalformedNumberFailsTheImport()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "800,600\n\n300:5x0:100:8\n\n\n\n\n\n\n\n\n\n\n\n\n60\n");
            Assert.Throws<FormatException>(() => new MapImporter.MapImporter().Import(file, null));
            // Opening the file with FileShare.None succeeds only if the failed import released its
            // handle.
            File.Open(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
        }

        [Fact]
        public void EveryLevelComesBackFromItsXnbAsImported()
        {
            string root = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "GrenadeRun.sln"))) root = Path.GetDirectoryName(root.TrimEnd('/'));
            string levels = Path.Combine(root, "GrenadeGame", "Content", "Levels");
            ContentManager content = new ContentManager(new GameServiceContainer(), "Content");

            string[] maps = Directory.GetFiles(levels, "*.txt", SearchOption.AllDirectories);
            Assert.Equal(26, maps.Length);
            foreach (string file in maps)
            {
                string asset = "Levels\\" + Path.GetRelativePath(levels, file)[..^4].Replace('/', '\\');
                Assert.Equal(Describe(new MapImporter.MapImporter().Import(file, null)), Describe(content.Load<mapStruct>(asset)));
            }
        }

        /// <summary>
        /// Object kinds are sorted by key, so dictionary order cannot make two equal maps produce
        /// different strings.
        /// </summary>
        private static string Describe(mapStruct map)
        {
            return string.Join(";", map.border.Width, map.border.Height, map.timer, map.customer.X, map.customer.Y, map.customer.hp, map.customer.grenadesCount,
                string.Join(",", map.tiles.Select(t => $"{t.X}:{t.Y}:{t.Width}:{t.Height}:{t.type}")),
                string.Join("|", map.gameObjects.OrderBy(kind => kind.Key).Select(kind => kind.Key + "=" + string.Join(",", kind.Value.Select(o => $"{o.X}:{o.Y}:{o.type}")))));
        }
    }
}
