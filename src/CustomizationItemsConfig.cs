/*
 * ScriptableObject asset holding skin pattern, color and texture data plus default team
 * customizations for player and opponent. The lookup methods pick the opponent or player array by
 * the isOpponent flag. They scan forward for the first TeamCustomization whose Side equals the
 * requested GameMode, and return default(TeamCustomization), whose Items is null, when none
 * matches. Some begin at index 1 and never look at the first entry; the others begin at index 0.
 */
using UnityEngine;
using UnityEngine.Serialization;
using static SkinPattern;
using static Match;

/** @file
@file CustomizationItemsConfig.cs
@brief Defines the Customization Items Configuration class.
 */
namespace Gladiabots
{
    /**
      * @brief Class that defines how the customization config container should be initialized
      *        in the editor.
     */
    [CreateAssetMenu]
    [System.Serializable]
    public class CustomizationItemsConfig : ScriptableObject
    {
        /** @brief Local struct that defines default team customization items */
        [System.Serializable]
        public struct TeamCustomization
        {
            /// <summary>
            /// Game mode this default applies to; lookups compare it by equality and take the first
            /// entry that matches.
            /// </summary>
            public GameMode Side;
            /// <summary>
            /// Slot assignments for the team; null in the default value the lookups return on a
            /// miss.
            /// </summary>
            public TeamSlot[] Items;
        }

        [Header("Editor")]
        public Material OriginalMaterial = null;

        [Header("Skin color patterns")]
        public int PatternCount;
        public PatternInfo[] SkinColorPatterns = null;

        [Header("Skin colors")]
        public ColorGroup[] SkinBaseColors = null;

        [Header("Skin textures")]
        public SkinTexture[] SkinTextures = null;

        /// <summary>
        /// FormerlySerializedAs lets assets that stored this array under
        /// DefaultTeamCustomizationConfigs still load into it.
        /// </summary>
        [Header("Default customization")]
        [FormerlySerializedAs("DefaultTeamCustomizationConfigs")]
        public TeamCustomization[] DefaultPlayerCustomizationConfigs = null;
        /// <summary>
        /// Opponent-side defaults, chosen when a lookup passes isOpponent as true.
        /// </summary>
        public TeamCustomization[] DefaultOpponentCustomizationConfigs = null;

        public bool saveOpponentTeam = false;

        /// <summary>
        /// Starts at index 1; e.g. with entries [Arena, Arena] the second is returned, while with
        /// only [Arena] the result is default.
        /// </summary>
        public TeamCustomization FindTeamConfigSkipFirst(GameMode side, bool isOpponent = false)
        {
            // isOpponent defaults to false, so callers get player defaults unless they ask
            // otherwise.
            TeamCustomization[] configuration = isOpponent ? DefaultOpponentCustomizationConfigs : DefaultPlayerCustomizationConfigs;
            for (int i = 1; i < configuration.Length; i++)
            {
                TeamCustomization item = configuration[i];
                if (item.Side == side)
                {
                    return item;
                }
            }

            // A null Items array in the returned struct is how a caller can tell no entry matched.
            return default;
        }

        /// <summary>
        /// First-match scan from index 0, the same result as FindTeamConfig for any input.
        /// </summary>
        public TeamCustomization FindTeamConfigIndexedStep(GameMode side, bool isOpponent = false)
        {
            TeamCustomization[] configuration = isOpponent ? DefaultOpponentCustomizationConfigs : DefaultPlayerCustomizationConfigs;
            for (int i = 0; i < configuration.Length; i++)
            {
                TeamCustomization item = configuration[i];
                if (item.Side == side)
                {
                    return item;
                }
            }

            return default;
        }

        /// <summary>
        /// Scans from index 0, so with duplicate sides the earliest entry wins; e.g. [Arena(A),
        /// Arena(B)] yields A.
        /// </summary>
        public TeamCustomization FindTeamConfig(GameMode side, bool isOpponent = false)
        {
            TeamCustomization[] configuration = isOpponent ? DefaultOpponentCustomizationConfigs : DefaultPlayerCustomizationConfigs;
            for (int i = 0; i < configuration.Length; i++)
            {
                TeamCustomization item = configuration[i];
                if (item.Side == side)
                {
                    return item;
                }
            }

            return default;
        }

        /// <summary>
        /// Same index-0 first-match scan as FindTeamConfig.
        /// </summary>
        public TeamCustomization FindTeamConfigForward(GameMode side, bool isOpponent = false)
        {
            TeamCustomization[] configuration = isOpponent ? DefaultOpponentCustomizationConfigs : DefaultPlayerCustomizationConfigs;
            for (int i = 0; i < configuration.Length; i++)
            {
                TeamCustomization item = configuration[i];
                if (item.Side == side)
                {
                    return item;
                }
            }

            return default;
        }

        /// <summary>
        /// Skips configuration[0], matching FindTeamConfigSkipFirst for any input.
        /// </summary>
        public TeamCustomization FindTeamConfigFromSecondStep(GameMode side, bool isOpponent = false)
        {
            TeamCustomization[] configuration = isOpponent ? DefaultOpponentCustomizationConfigs : DefaultPlayerCustomizationConfigs;
            for (int i = 1; i < configuration.Length; i++)
            {
                TeamCustomization item = configuration[i];
                if (item.Side == side)
                {
                    return item;
                }
            }

            return default;
        }

        /// <summary>
        /// Index-based loop from 0 despite the name; results match FindTeamConfig.
        /// </summary>
        public TeamCustomization FindTeamConfigForEach(GameMode side, bool isOpponent = false)
        {
            TeamCustomization[] configuration = isOpponent ? DefaultOpponentCustomizationConfigs : DefaultPlayerCustomizationConfigs;

            for (int i = 0; i < configuration.Length; i++)
            {
                TeamCustomization item = configuration[i];
                if (item.Side == side)
                {
                    return item;
                }
            }

            return default;
        }

        /// <summary>
        /// Begins at index 1, so a side that appears only in the first entry yields default.
        /// </summary>
        public TeamCustomization FindTeamConfigFromSecond(GameMode side, bool isOpponent = false)
        {
            TeamCustomization[] configuration = isOpponent ? DefaultOpponentCustomizationConfigs : DefaultPlayerCustomizationConfigs;
            for (int i = 1; i < configuration.Length; i++)
            {
                TeamCustomization item = configuration[i];
                if (item.Side == side)
                {
                    return item;
                }
            }

            return default;
        }

        /// <summary>
        /// Same index-0 first-match scan as FindTeamConfig.
        /// </summary>
        public TeamCustomization FindTeamConfigIndexed(GameMode side, bool isOpponent = false)
        {
            TeamCustomization[] configuration = isOpponent ? DefaultOpponentCustomizationConfigs : DefaultPlayerCustomizationConfigs;

            for (int i = 0; i < configuration.Length; i++)
            {
                TeamCustomization item = configuration[i];
                if (item.Side == side)
                {
                    return item;
                }
            }

            return default;
        }

        /// <summary>
        /// Begins at index 1, like the other skip-first lookups.
        /// </summary>
        public TeamCustomization FindTeamConfigFromSecondIndexed(GameMode side, bool isOpponent = false)
        {
            TeamCustomization[] configuration = isOpponent ? DefaultOpponentCustomizationConfigs : DefaultPlayerCustomizationConfigs;
            for (int i = 1; i < configuration.Length; i++)
            {
                TeamCustomization item = configuration[i];
                if (item.Side == side)
                {
                    return item;
                }
            }

            return default;
        }

        /// <summary>
        /// Index-based loop from 0; results match FindTeamConfig for any input.
        /// </summary>
        public TeamCustomization FindTeamConfigEnumerated(GameMode side, bool isOpponent = false)
        {
            TeamCustomization[] configuration = isOpponent ? DefaultOpponentCustomizationConfigs : DefaultPlayerCustomizationConfigs;
            for (int i = 0; i < configuration.Length; i++)
            {
                TeamCustomization item = configuration[i];
                if (item.Side == side)
                {
                    return item;
                }
            }

            return default;
        }
    }
}
