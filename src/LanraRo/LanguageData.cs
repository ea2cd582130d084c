/*
 * ScriptableObject singleton holding one table per language that maps each GameElements value to a
 * Sex value, edited through FullInspector. Instance loads the asset from resources through
 * MgUnityHelper on first use and fills any table that is null or empty. If that throws, it builds
 * an in-memory container instead. GetFoodSex picks a table by language code, and SexTagger uses
 * the result to tag scene objects.
 */
using FullInspector;
using System.Collections.Generic;
using UnityEngine;

namespace LanraRo
{
    [System.Serializable]
    public class LanguageData : ScriptableObject
    {
        /// <summary>
        /// Cached after the first successful build; later calls return it without reloading.
        /// </summary>
        private static LanguageData _instance;

        public LanguageDataContainer languageDataContainer;

        public static LanguageData Instance
        {
            get
            {
                // Any exception while loading or refreshing switches to the fallback. This
                // includes a null load result, which makes InitializeDictionaries throw, and an
                // asset whose container is null.
                try
                {
                    // Unity's overloaded == also reports a destroyed object as null, so a
                    // destroyed instance is rebuilt here.
                    if (_instance == null)
                    {
                       _instance = MgUnityHelper.CreateFromResources<LanguageData>("LangData/", "LanraRo.LanguageData", ".asset");
                       _instance.InitializeDictionaries();
                    }
                }
                catch
                {
                    _instance = ScriptableObject.CreateInstance<LanguageData>();
                    // The fallback's tables are all filled with HE.
                    _instance.languageDataContainer = new LanguageDataContainer();
                    _instance.InitializeDictionaries();
                }

                return _instance;
            }
        }

        private void InitializeDictionaries()
        {
           languageDataContainer.RefreshDictionaries();
        }

        /// <summary>
        /// Returns the live dictionary, so a caller's edits affect every later lookup. Matching is
        /// case-sensitive: "es" returns foodSexSP, while "ES", "en" or null return null.
        /// </summary>
        public Dictionary<GameElements, Sex> GetFoodSex(string language)
        {
            if (language!=null)
            {
                switch (language) 
                {
                    case  "ru": return languageDataContainer.foodSexRU;
                    case  "de": return languageDataContainer.foodSexDE;
                    case  "fr": return languageDataContainer.foodSexFR;
                    case  "es": return languageDataContainer.foodSexSP;
                    case  "pt": return languageDataContainer.foodSexPT;
                    case  "it": return languageDataContainer.foodSexIT;
                    case  "uk": return languageDataContainer.foodSexUK;
                }
            }
	        return null;
        }

        [System.Serializable]
        public class LanguageDataContainer : BaseObject
        {
            [InspectorCollectionPager(500)]
            [InspectorName("Food`s sex")]
            [InspectorCategory("RU")]
            public Dictionary<GameElements, Sex> foodSexRU;

            [InspectorCollectionPager(500)]
            [InspectorName("Food`s sex")]
            [InspectorCategory("DE")]
            public Dictionary<GameElements, Sex> foodSexDE;

            [InspectorCollectionPager(500)]
            [InspectorName("Food`s sex")]
            [InspectorCategory("FR")]
            public Dictionary<GameElements, Sex> foodSexFR;

            [InspectorCollectionPager(500)]
            [InspectorName("Food`s sex")]
            [InspectorCategory("SP")]
            public Dictionary<GameElements, Sex> foodSexSP;

            [InspectorCollectionPager(500)]
            [InspectorName("Food`s sex")]
            [InspectorCategory("PT")]
            public Dictionary<GameElements, Sex> foodSexPT;

            [InspectorCollectionPager(500)]
            [InspectorName("Food`s sex")]
            [InspectorCategory("IT")]
            public Dictionary<GameElements, Sex> foodSexIT;

            [InspectorCollectionPager(500)]
            [InspectorName("Food`s sex")]
            [InspectorCategory("UK")]
            public Dictionary<GameElements, Sex> foodSexUK;

            /// <summary>
            /// Shown as a Refresh button on every language tab and also run by
            /// InitializeDictionaries after loading.
            /// </summary>
            [InspectorButton]
            [InspectorName("Refresh")]
            [InspectorCategory("RU")]
            [InspectorCategory("DE")]
            [InspectorCategory("FR")]
            [InspectorCategory("SP")]
            [InspectorCategory("PT")]
            [InspectorCategory("IT")]
            [InspectorCategory("UK")]
            public void RefreshDictionaries()
            {
                //FOOD
                // Enum.GetValues returns an array of the enum type, so this cast gives
                // GameElements[].
                var elements = System.Enum.GetValues(typeof(GameElements)) as GameElements[];
                if (foodSexRU == null || foodSexRU.Count == 0)
                {
                    foodSexRU = new Dictionary<GameElements, Sex>();
                    // Every value returned by GetValues is added with Sex.HE; if two enum names
                    // share one number, that value appears twice and Add throws. The same loop
                    // repeats for each language below.
                    for (int iElement = 0; iElement < elements.Length; iElement++)
                    {
                        foodSexRU.Add(elements[iElement], Sex.HE);
                    }
                }
                if (foodSexDE == null || foodSexDE.Count == 0)
                {
                    foodSexDE = new Dictionary<GameElements, Sex>();
                    for (int iElement = 0; iElement < elements.Length; iElement++)
                    {
                        foodSexDE.Add(elements[iElement], Sex.HE);
                    }
                }
                if (foodSexFR == null || foodSexFR.Count == 0)
                {
                    foodSexFR = new Dictionary<GameElements, Sex>();
                    for (int iElement = 0; iElement < elements.Length; iElement++)
                    {
                        foodSexFR.Add(elements[iElement], Sex.HE);
                    }
                }
                if (foodSexSP == null || foodSexSP.Count == 0)
                {
                    foodSexSP = new Dictionary<GameElements, Sex>();
                    for (int iElement = 0; iElement < elements.Length; iElement++)
                    {
                        foodSexSP.Add(elements[iElement], Sex.HE);
                    }
                }
                if (foodSexPT == null || foodSexPT.Count == 0)
                {
                    foodSexPT = new Dictionary<GameElements, Sex>();
                    for (int iElement = 0; iElement < elements.Length; iElement++)
                    {
                        foodSexPT.Add(elements[iElement], Sex.HE);
                    }
                }
                if (foodSexIT == null || foodSexIT.Count == 0)
                {
                    foodSexIT = new Dictionary<GameElements, Sex>();
                    for (int iElement = 0; iElement < elements.Length; iElement++)
                    {
                        foodSexIT.Add(elements[iElement], Sex.HE);
                    }
                }
                if (foodSexUK == null || foodSexUK.Count == 0)
                {
                    foodSexUK = new Dictionary<GameElements, Sex>();
                    for (int iElement = 0; iElement < elements.Length; iElement++)
                    {
                        foodSexUK.Add(elements[iElement], Sex.HE);
                    }
                }
            }
        }
    }
}
