using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The dialogs' lists: the map and its dig points with the map's tabs, the dig's research prefab
    /// lists and block collider, the study's piece prefabs, the shop's item buttons, the wheel's slices, the language
    /// buttons and the config's hidden debug panel.
    /// </summary>
    public static partial class Layout
    {
        /// <summary>Research backgrounds (FossilMaster.GetResearchBgId): AreaBg11-18 and AreaBg21-28.</summary>
        static readonly int[] RESEARCH_BG_ID_ARR = { 11, 12, 13, 14, 15, 16, 17, 18, 21, 22, 23, 24, 25, 26, 27, 28 };

        /// <summary>The wheel's slices (GameRouletteDialog.InitPartType sets eight).</summary>
        const int ROULETTE_PART_CNT = 8;

        /// <summary>One button per language that WorldText.GetLanguage tells apart, in its order; Japanese is its default.</summary>
        static readonly string[] LANG_CODE_ARR = { "zh-CN", "zh-TW", "ko", "ja" };

        /// <summary>Lays out the dialogs' lists.</summary>
        static void BuildDialogs(GameReference reference)
        {
            BuildMap(reference.MapDialog);

            GameResource res = GameResource.Instance;
            foreach (int id in RESEARCH_BG_ID_ARR) res.ResearchBgPrefabList.Add(Resources.Load<GameObject>("AreaBg" + id));
            for (int id = 1; id <= 2; id++)
            {
                res.ResearchFramePrefabList.Add(Resources.Load<GameObject>("GameResearchFrame" + id));
                res.BlockSidePrefabList.Add(Resources.Load<GameObject>("GameBlockSide" + id));
            }
            // A dig block is hit over its own size (GameBlockGroup.BLOCK_SIZE).
            Resources.Load<GameObject>("Prefabs/World/GameBlockPrefab").GetComponent<BoxCollider2D>().size = new Vector2(24f, 22f);

            foreach (string item in new[] { "BUS", "DRINK", "OIL", "RADAR" })
            {
                Set(EngineHost.AddObject<GameItemButton>(reference.ShopDialog.transform, item), "_itemId", Enum.Parse(typeof(ItemId), item));
            }

            var parts = new List<GameRoulettePart>();
            for (int i = 0; i < ROULETTE_PART_CNT; i++) parts.Add(EngineHost.AddObject<GameRoulettePart>(reference.RouletteDialog.transform, "Part" + i));
            Set(reference.RouletteDialog, "_partList", parts);

            var langBtns = new List<GameLanguageButton>();
            foreach (string code in LANG_CODE_ARR)
            {
                GameLanguageButton btn = EngineHost.AddObject<GameLanguageButton>(reference.LanguageDialog.transform, code);
                btn.LangCode = code;
                langBtns.Add(btn);
            }
            Set(reference.LanguageDialog, "_btnList", langBtns);
            Set(reference.LanguageDialog, "_btnDef", langBtns[langBtns.Count - 1]);

            GameObject debugObj = EngineHost.AddObject<DebugUI>(reference.ConfigDialog.transform, "_debugObj").gameObject;
            debugObj.SetActive(false);
            Set(reference.ConfigDialog, "_debugObj", debugObj);
        }

        /// <summary>
        /// Map 1 with a dig point per fossil (stand type from its id) and the tabs TYPE_2 to TYPE_4.
        /// A fossil with piece data opens with its pieces (and gets its piece prefab, parts 1 to the
        /// piece count and the full version 0); each other point is opened by one display, a display
        /// taking the first point left of its stand's type, else the first point left.
        /// </summary>
        static void BuildMap(GameMapDialog dialog)
        {
            GameMap map = EngineHost.AddObject<GameMap>(dialog.transform, "GameMap1");
            Set(map, "_id", 1);
            var displayPoints = new List<GameMapPoint>();
            foreach (int id in Enum.GetValues(typeof(FossilId)).Cast<int>().Where(id => FossilMaster.UpgradeId(id) == id))
            {
                GameMapPoint point = EngineHost.AddObject<GameMapPoint>(map.transform, "Point" + id, "Parent");
                Set(point, "_fossilId", id);
                Set(point, "_standType", FossilMaster.GetStandType(id));
                int pieceCnt, piecePartId;
                List<PieceDetailEntity> details;
                FossilMaster.GetPieceData(id, out pieceCnt, out piecePartId, out details);
                if (pieceCnt <= 0) { displayPoints.Add(point); continue; }
                Set(point, "ReleaseType", MapPointReleaseType.PIECE);
                GameObject piece = Resources.Load<GameObject>("Prefabs/Fossil/GameFossilPiecePrefab_" + id);
                for (int i = 0; i <= pieceCnt; i++) EngineHost.AddObject<GameFossilPiecePart>(piece.transform, "Part" + i).Id = i;
            }

            foreach (int dispId in Enum.GetValues(typeof(DisplayId)).Cast<int>().Distinct())
            {
                // A display's stand type as MuseumControlData gives it: room 1 TYPE_2, rooms 2 and 3 TYPE_3, the rest TYPE_4.
                int roomId = dispId / 100;
                StandType type = roomId == 1 ? StandType.TYPE_2 : roomId <= 3 ? StandType.TYPE_3 : StandType.TYPE_4;
                GameMapPoint point = displayPoints.FirstOrDefault(p => p.StandType == type) ?? displayPoints[0];
                displayPoints.Remove(point);
                Set(point, "_releaseDispId", dispId);
            }

            ObjectBase tabs = EngineHost.AddObject<ObjectBase>(dialog.transform, "_tabContents");
            Set(dialog, "_tabContents", tabs);
            var tabBtns = new List<GameMapTabButton>();
            foreach (StandType type in new[] { StandType.TYPE_2, StandType.TYPE_3, StandType.TYPE_4 })
            {
                GameMapTabButton btn = EngineHost.AddObject<GameMapTabButton>(tabs.transform, "Tab" + type);
                btn.Type = type;
                tabBtns.Add(btn);
            }
            Set(dialog, "_mapList", new List<GameMap> { map });
            Set(dialog, "_tabBtnList", tabBtns);
        }
    }
}
