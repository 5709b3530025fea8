/*
 * Keeps a pool of deserialized LogicEngineGraph instances for each logic, keyed by the hash of a
 * normalized logic name. Loading stores each logic's raw serialized bytes, either from .logic
 * files on disk or from byte arrays passed in, and prebuilds as many instances as a fixed
 * hash-to-count table gives. getGraph then pops an idle instance, or deserializes a fresh one from
 * the stored bytes when the pool is empty, and recycleStackElement resets an instance and pushes
 * it back. Both dictionaries are shared static state, and the byte entry for a hash must exist
 * before any instance of it can be built. The asset loader, getGraph and recycleStackElement lock
 * cachedEngineGraphs while touching the stacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using UnityEngine;

public class LogicEngineGraphsPooler
{
    /// <summary>
    /// A single formatter serves every deserialization, with TypeSerializationSurrogate installed
    /// as its surrogate selector.
    /// </summary>
    private static BinaryFormatter formatter = new BinaryFormatter { SurrogateSelector = new TypeSerializationSurrogate() };

    /// <summary>
    /// Maps a name hash to its idle graphs. getGraph treats a missing key as a broken logic. An
    /// empty stack is still valid, because getGraph then builds a new instance from the bytes.
    /// </summary>
    public static Dictionary<int, Stack<LogicEngineGraph>> cachedEngineGraphs = new Dictionary<int, Stack<LogicEngineGraph>>();

    /// <summary>
    /// Holds the serialized bytes for each hash and is the source of every instance ever built, so
    /// entries stay for the program's lifetime and pools can grow on demand.
    /// </summary>
    public static Dictionary<int, byte[]> cachedEngineGraphsBytes = new Dictionary<int, byte[]>();

    /// <summary>
    /// Holds the prefix that the file loader strips from full paths. It stays null until setAiPath
    /// runs, and string.Replace throws on a null old value, so setAiPath must come first.
    /// </summary>
    private static string aiPathString;

    public static void setAiPath()
    {
        aiPathString = Application.streamingAssetsPath + "/LogicEngine/";
    }

    /// <summary>
    /// Recurses depth-first into subdirectories before reading the .logic files of the current
    /// directory. When two files normalize to the same name, the one in the deeper directory is
    /// loaded and the other is reported as a duplicate.
    /// </summary>
    public static void cacheAllLogicEngineGraphsFromFiles(string startingPath)
    {
        // Queued through the main-thread dispatcher, and because the method recurses, one warning
        // is queued for every directory visited.
        UnityMainThreadDispatcher.Instance().Enqueue(delegate
        {
            Debug.LogWarning("Not using asset bundles, do not make build!");
        });

        DirectoryInfo dI = EvilFileSystem.Self.GetDirectoryInfo(startingPath);
        DirectoryInfo[] dirs = dI.GetDirectories();
        foreach (DirectoryInfo d in dirs)
        {
            cacheAllLogicEngineGraphsFromFiles(d.FullName);
        }

        FileInfo[] fis = dI.GetFiles("*.logic");
        foreach (FileInfo fi in fis)
        {
            // Normalizes the path into the lookup key. For example,
            // ".../StreamingAssets/LogicEngine/Units/Tank.logic" becomes "units/tank". getGraph
            // strips streamingAssetsPath plus GameOptions.aiPath instead, so lookups only hit when
            // both prefixes produce the same text.
            string logicFileName = fi.FullName.Replace(".logic", string.Empty).Replace("\\", "/").Replace(aiPathString, string.Empty).ToLower();
            // The hash alone is the key, so two different names with equal hashes count as
            // duplicates.
            int hash = logicFileName.GetHashCode();
            if (!cachedEngineGraphs.ContainsKey(hash))
            {
                // Any failure while reading, deserializing or running initData rolls back both
                // dictionary entries, so that getGraph reports the logic as broken instead of
                // using partial data.
                try
                {
                    cachedEngineGraphs.Add(hash, new Stack<LogicEngineGraph>());
                    cachedEngineGraphsBytes.Add(hash, EvilFileSystem.Self.ReadAllBytes(fi.FullName, false));

                    // Unlisted hashes get 0, which means only the bytes are cached and the first
                    // getGraph call builds the first instance.
                    int startingPool = getStartingPool(hash);
                    for (int i = 0; i < startingPool; i++)
                    {
                        LogicEngineGraph leg = deserializeNewGraphFromMemory(hash);
                        // recycleStackElement finds the stack by hashing filename, so it must be
                        // the same normalized name that produced this key.
                        leg.filename = logicFileName;
                        leg.initData();
                        // Marked as idle, so that getGraph's check on pop does not report it as
                        // already in use.
                        leg.recycled = true;
                        cachedEngineGraphs[hash].Push(leg);
                    }
                }
                catch
                {
                    cachedEngineGraphs.Remove(hash);
                    cachedEngineGraphsBytes.Remove(hash);

                    Debug.LogWarning("Failed to load broken/obsolete Logic: " + logicFileName);
                }
            }
            else
            {
                // The first graph loaded under this hash stays and this file is skipped.
                Debug.LogError("Duplicate Logic Found: " + logicFileName);
            }
        }
    }

    /// <summary>
    /// Works in two phases. All names and bytes are registered first, then finishedLoadingLogics is
    /// queued on the main thread, and only after that are the starting pools filled. getGraph can
    /// serve any registered logic while the pools are still filling, because it deserializes on
    /// demand when a stack is empty.
    /// </summary>
    public static void cacheAllLogicEngineGraphs(string startingPath, string[] allLogicNames, byte[][] allLogicAssetsAsBytes, int assetsCount)
    {
        int[] allLogicHashes = new int[assetsCount];
        for (int i = 0; i < assetsCount; i++)
        {
            // Strips the asset folder prefix, turns "^" into "/" and drops ".bytes". For example,
            // "assets/assetbundlesgenerators/logicassets/units^tank.bytes" becomes "units/tank".
            // The result is also written back into the caller's allLogicNames array. No
            // lowercasing happens here, so names must already match the case that getGraph
            // produces.
            string filename = allLogicNames[i] = allLogicNames[i].Replace("assets/assetbundlesgenerators/logicassets/", string.Empty).Replace("^", "/").Replace(".bytes", string.Empty);
            int hash = allLogicHashes[i] = filename.GetHashCode();

            if (cachedEngineGraphs.ContainsKey(hash))
            {
                UnityMainThreadDispatcher.Instance().Enqueue(delegate
                {
                    Debug.LogError("Duplicate Logic Found: " + filename);
                });

                return;
            }

            cachedEngineGraphs.Add(hash, new Stack<LogicEngineGraph>());
            cachedEngineGraphsBytes.Add(hash, allLogicAssetsAsBytes[i]);
        }

        // Queued before any instance is built, so the listener runs without waiting for pool
        // warm-up.
        UnityMainThreadDispatcher.Instance().Enqueue(delegate
        {
            DaldaDexManager.Self.finishedLoadingLogics();
        });

        for (int i = 0; i < assetsCount; i++)
        {
            string filename = allLogicNames[i];
            int hash = allLogicHashes[i];

            try
            {
                // Reads the count from the same table the file loader uses.
                int startingPool = getStartingPool(hash);
                for (int ii = 0; ii < startingPool; ii++)
                {
                    LogicEngineGraph leg = deserializeNewGraphFromMemory(hash);
                    leg.filename = filename;
                    leg.initData();
                    leg.recycled = true;
                    // Locks each push on its own, so getGraph and recycleStackElement can
                    // interleave with warm-up on other threads.
                    lock (cachedEngineGraphs)
                        cachedEngineGraphs[hash].Push(leg);
                }
            }
            catch
            {
                // Removing the stack makes later getGraph calls for this name fail with false. The
                // bytes entry stays in place.
                lock (cachedEngineGraphs)
                    cachedEngineGraphs.Remove(hash);
                Debug.LogWarning("Failed to load broken/obsolete Logic: " + filename);
            }
        }
    }
    /// <summary>
    /// Returns false only when the name's hash was never registered, or was removed after a failed
    /// load. Otherwise it returns true with either a pooled instance or a freshly deserialized one.
    /// The lock is held during deserialization, so concurrent callers wait for it.
    /// </summary>
    public static bool getGraph(string filename, out LogicEngineGraph recycledLeg)
    {
        // Normalizes the name the same way as the loaders. For example, ".../StreamingAssets/" +
        // aiPath + "/Units\\Tank.logic" becomes "units/tank".
        filename = filename.Replace(".logic", string.Empty).Replace("\\", "/").Replace(Application.streamingAssetsPath + "/" + GameOptions.aiPath + "/", string.Empty).ToLower();
        int hash = filename.GetHashCode();

        lock (cachedEngineGraphs)
        {
            if (!cachedEngineGraphs.TryGetValue(hash, out var cachedLogicHashed))
            {
                Debug.LogError("Trying to load broken/obsolete Logic: " + filename);
                recycledLeg = null;
                return false;
            }

            if (cachedLogicHashed.Count > 0)
            {
                recycledLeg = cachedLogicHashed.Pop();
                // A pooled instance with recycled false is being handed out while already in use.
                // The error is logged, but the instance is still returned.
                if (recycledLeg.recycled == false)
                    Debug.LogError("already used");
                recycledLeg.recycled = false;
                return true;
            }
            else
            {
                // Fresh instances are not pushed into the stack. They only join the pool once they
                // are recycled, so each pool grows to match the peak number of instances in use at
                // the same time.
                recycledLeg = deserializeNewGraphFromMemory(hash);
                recycledLeg.filename = filename;
                recycledLeg.initData();
            }
        }
        return true;
    }

    /// <summary>
    /// Each call wraps the cached bytes in a new MemoryStream and deserializes them, so every call
    /// returns a separate object graph. A hash with no byte entry makes the indexer throw
    /// KeyNotFoundException.
    /// </summary>
    private static LogicEngineGraph deserializeNewGraphFromMemory(int hash)
    {
        LogicEngineGraph leg;
        using (var stream = new MemoryStream(cachedEngineGraphsBytes[hash]))
            leg = (LogicEngineGraph)formatter.Deserialize(stream);

        return leg;
    }

    /// <summary>
    /// Clears myEngine, resets the graph, marks it idle and pushes it onto the stack found by
    /// hashing its filename. If that stack was removed after a failed load, the indexer throws.
    /// </summary>
    public static void recycleStackElement(LogicEngineGraph leg)
    {
        if (leg.recycled)
            Debug.LogError("already recycled");
        leg.myEngine = null;
        leg.reset(true);

        leg.recycled = true;
        int hash = leg.filename.GetHashCode();
        lock (cachedEngineGraphs)
            cachedEngineGraphs[hash].Push(leg);
    }

    /// <summary>
    /// Maps a name hash to the number of instances to prebuild at load time. For example, the entry
    /// for 1947763504 is 12, so the loaders deserialize 12 instances of that logic up front. The
    /// values in the table range from 1 to 171.
    /// </summary>
    private static Dictionary<int, int> statringPoolsByHash = new Dictionary<int, int>(){
        {1344488980,1},
        {1959888412,1},
        {1409693150,1},
        {377975397,1},
        {1947763504,12},
        {-108004103,12},
        {115402925,2},
        {-2110076650,1},
        {1008336337,8},
        {-897511585,1},
        {1109110048,1},
        {-101576088,3},
        {-1791375344,4},
        {1979108100,8},
        {-1166755228,2},
        {-1159759867,10},
        {2144165733,1},
        {-60377021,1},
        {-60190751,1},
        {-281942092,22},
        {1331177295,8},
        {-1866010839,1},
        {-219527865,1},
        {-137552264,1},
        {-126750883,5},
        {-105773229,10},
        {941036873,13},
        {1692521065,25},
        {1692521066,29},
        {1692521067,14},
        {1692521070,20},
        {1982099818,8},
        {1332922335,22},
        {-511197171,1},
        {103983968,17},
        {1154750659,14},
        {1154750660,14},
        {497859195,21},
        {-201604402,8},
        {4781629,28},
        {-474272261,1},
        {1444659213,1},
        {1817515749,4},
        {504550014,2},
        {-826434604,2},
        {718419106,7},
        {1304278976,3},
        {-1045350021,8},
        {1825776971,23},
        {-149976147,1},
        {-1650143073,1},
        {-1856125941,21},
        {-165251828,1},
        {1757721379,1},
        {1875639052,11},
        {466522902,1},
        {-1229550040,10},
        {1875972334,2},
        {-1968968854,14},
        {1869076435,5},
        {991827571,39},
        {1208094867,8},
        {-1143925250,8},
        {1303696505,1},
        {-471241679,6},
        {-1787776293,1},
        {-106349334,1},
        {1431224186,7},
        {-2047664554,5},
        {-1172920936,15},
        {-179914972,2},
        {-1689743563,6},
        {-8096925,7},
        {494187951,5},
        {-31817154,1},
        {411749535,1},
        {-1978559755,24},
        {-968120220,6},
        {320082085,10},
        {1046152383,2},
        {-2118507408,1},
        {1066284611,1},
        {-1304498114,1},
        {1066327897,1},
        {1285242139,1},
        {-658338455,1},
        {-928704475,1},
        {-334677856,1},
        {-4611566,1},
        {-1980451924,1},
        {1211712910,1},
        {1341175531,1},
        {-658323800,1},
        {-1126458473,1},
        {-1372163950,1},
        {-2015899169,1},
        {77945406,1},
        {1001069901,5},
        {2042803194,6},
        {-759425551,15},
        {-1677121912,22},
        {1309893950,5},
        {-1114398679,1},
        {1327599957,3},
        {-691201470,1},
        {-484188749,20},
        {1174487719,1},
        {-1608201219,6},
        {1685369861,3},
        {1685369862,2},
        {1048630514,1},
        {771607949,14},
        {-99502701,1},
        {1210555488,2},
        {1226006433,4},
        {-1089379679,1},
        {599730157,1},
        {1510337840,1},
        {515760233,4},
        {1508659311,1},
        {1076255768,16},
        {-1769601233,1},
        {976936798,1},
        {-1769601227,1},
        {-1769601202,1},
        {976937759,1},
        {-1769601196,1},
        {-328981359,1},
        {558522322,1},
        {-1818891273,21},
        {-52018999,1},
        {-1577527137,4},
        {-142341834,1},
        {1298654705,105},
        {-250213763,1},
        {1659139106,1},
        {116423068,11},
        {158112629,12},
        {-1430193987,2},
        {-945218496,1},
        {-2106149597,1},
        {-855229548,13},
        {1761429508,7},
        {-2077979965,7},
        {1026636684,20},
        {-811239423,66},
        {1002049892,25},
        {151122918,43},
        {-797797094,4},
        {1084796092,19},
        {-1146421534,21},
        {-847076230,12},
        {1667367877,37},
        {-1575785798,2},
        {89292160,2},
        {116371225,24},
        {929676700,16},
        {-329021719,1},
        {-920665241,1},
        {1038247668,21},
        {1908015539,14},
        {484106153,17},
        {1651611018,17},
        {-1563870253,1},
        {641689042,10},
        {1275201212,35},
        {-1103593914,7},
        {776254389,77},
        {-909566217,1},
        {823676451,2},
        {1114556663,1},
        {-878551332,41},
        {287005185,1},
        {287056860,11},
        {480101714,10},
        {-384203492,4},
        {137571072,1},
        {-778290138,4},
        {1362738616,4},
        {706726452,1},
        {449388308,20},
        {1517671447,1},
        {1487423083,3},
        {1809910174,1},
        {2107326655,1},
        {184729592,8},
        {-289919694,3},
        {1339040239,13},
        {-304730448,12},
        {-1527888346,13},
        {-1909822684,4},
        {-1446173819,13},
        {-268121989,8},
        {415173914,9},
        {-1995802842,1},
        {-1600832683,1},
        {-1836795673,4},
        {-1432613759,11},
        {-223359133,1},
        {1506485977,1},
        {-535793264,1},
        {-552009797,1},
        {-1026532178,1},
        {-278185649,1},
        {-631991479,1},
        {-1550219274,1},
        {-778625928,1},
        {-749996777,1},
        {-721367626,1},
        {-296072374,1},
        {-1180647973,1},
        {-1152018822,1},
        {-562937224,1},
        {1935078713,1},
        {1800388844,1},
        {-888932243,1},
        {-1070663126,1},
        {-60568598,1},
        {1532642880,1},
        {-775304612,1},
        {-1136366129,1},
        {1244221237,1},
        {-987171837,1},
        {127005243,1},
        {550418817,1},
        {-116885807,1},
        {40420495,1},
        {-1815464507,1},
        {-1680104536,1},
        {860015110,1},
        {668138053,1},
        {-885017815,1},
        {944901349,1},
        {1682472194,1},
        {519657093,1},
        {-129345211,1},
        {-711802642,1},
        {-889095793,1},
        {-1669097118,1},
        {-657385784,1},
        {-1232225001,1},
        {-1260492,1},
        {-809941497,1},
        {1860011953,1},
        {2139380146,1},
        {1165813478,1},
        {1407042151,1},
        {-1754513956,1},
        {-284376146,1},
        {1482906233,1},
        {1872705305,1},
        {-1306988923,1},
        {374794225,1},
        {629914950,1},
        {-1031727901,1},
        {-1477808669,1},
        {643581207,1},
        {897820262,1},
        {-1895661129,1},
        {1483797230,1},
        {-1424255549,1},
        {1366215873,1},
        {-846313296,1},
        {-442152507,1},
        {936657000,1},
        {84558850,1},
        {-1263878001,1},
        {-1750302608,1},
        {-219914022,1},
        {1749507350,1},
        {-70759245,1},
        {-220404543,1},
        {-68040300,1},
        {-1562249187,1},
        {1614984431,1},
        {-2021247112,1},
        {800023314,1},
        {1237561790,1},
        {1466064034,1},
        {-881976313,1},
        {1766916146,1},
        {260913284,1},
        {1777216701,1},
        {937880326,1},
        {193827635,1},
        {-2017085772,1},
        {107571015,1},
        {1176130396,1},
        {1938104978,1},
        {230017675,1},
        {868245546,1},
        {-1405600551,1},
        {1228270315,1},
        {912192941,1},
        {1450781888,1},
        {1689541536,1},
        {-673826979,1},
        {-1061324841,1},
        {-671108034,1},
        {1464454655,1},
        {-551886282,1},
        {183083264,1},
        {622084563,1},
        {748140099,1},
        {-1798520151,1},
        {-1658899790,1},
        {657531603,1},
        {1196132034,1},
        {-2092779452,1},
        {-1436255635,1},
        {-1395874046,1},
        {2018505121,1},
        {480849740,1},
        {1843034675,1},
        {1894980237,1},
        {707460127,1},
        {-752572233,1},
        {802010467,1},
        {-526952819,1},
        {-1217454750,1},
        {-1821859276,1},
        {427447895,1},
        {-1279031380,1},
        {-923346158,1},
        {-1768458646,1},
        {-649570762,1},
        {-1658375595,1},
        {1645540782,1},
        {-1009840037,1},
        {688892993,1},
        {489160979,1},
        {690882254,1},
        {38907412,1},
        {669383490,1},
        {574500553,1},
        {1694207211,1},
        {-1187274326,1},
        {-1072947133,1},
        {-2002952407,1},
        {1619967906,1},
        {-657716676,1},
        {-809007620,1},
        {-809007619,1},
        {1156601401,1},
        {2040428731,1},
        {-1797112910,1},
        {-1940226737,1},
        {-1783446653,1},
        {1856545198,1},
        {759597888,1},
        {-1278192163,1},
        {773264145,1},
        {-1941344440,1},
        {-676318234,1},
        {1746605869,1},
        {1246313347,1},
        {-662651977,1},
        {-2094186603,1},
        {-378527999,1},
        {1962131587,1},
        {2143268427,1},
        {-2147106254,1},
        {261815144,1},
        {-1832681347,1},
        {1642869162,1},
        {1644014674,1},
        {-2029216273,2},
        {1311404996,1},
        {434017525,1},
        {-286334904,1},
        {526069807,2},
        {-2097029332,2},
        {1263123795,1},
        {1545215280,5},
        {-1884755869,1},
        {-1204661413,37},
        {-917955513,171},
        {-1705205470,8},
        {1780855300,2},
        {-555815384,1},
        {-180361748,1},
        {809263418,1},
        {556279431,3},
        {1712889846,6},
        {-691889237,1},
        {2069702102,2},
        {364498440,1},
        {364498441,1},
        {364498442,1},
        {739674279,18},
        {-1159217471,6},
        {1354719403,1},
        {-915108514,8},
        {1765720944,2},
        {1348548751,1}
    };
    /// <summary>
    /// Returns the table entry for the hash, or 0 when it is unlisted, in which case the loaders
    /// build no instances ahead of time.
    /// </summary>
    private static int getStartingPool(int hash)
    {
        if (statringPoolsByHash.TryGetValue(hash, out var startPoll))
            return startPoll;
        return 0;
    }
}
