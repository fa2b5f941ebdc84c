/*
 * Builds the theme list by walking the level data in order and instantiating one ItemTheme the
 * first time each theme ID appears.
 */
using System.Collections.Generic;
using UnityEngine;

public class ThemeContent : MonoBehaviour
{
    [SerializeField] private GameObject PrefabItemTheme;
    List<ItemTheme> itemThemes = new List<ItemTheme>();
    /// <summary>
    /// First level of the most recently created theme, 0 before any exists; for example, levels 1
    /// to 5 on theme A and level 6 on theme B give B the values 6 and 1.
    /// </summary>
    int levelThemePrevious;
    [SerializeField] Transform tf_ParentListItemTheme;

    void Start()
    {
        var _ThemeDatas = Singleton<GameData>.Instance.cSVThemeDatas;
        var _LevelDatas = Singleton<GameData>.Instance.cSVLevelData;
        for (int i = 0; i < _LevelDatas.Length; i++)
        {
            var _item = _LevelDatas[i];
            // Checking every item already created means a theme that reappears later is not added
            // again.
            if (itemThemes.FindIndex(x => x.IDTheme == _item.Theme) == -1)
            {
                int index_theme_data = System.Array.FindIndex(_ThemeDatas, x => x.ID == _item.Theme);
                var itemT = Instantiate(PrefabItemTheme, this.transform).GetComponent<ItemTheme>();
                itemT.Init(_item.Theme, _item.Level, levelThemePrevious, _ThemeDatas[index_theme_data].URLPreview, _ThemeDatas[index_theme_data].Name);
                itemThemes.Add(itemT);
                itemT.gameObject.transform.SetParent(tf_ParentListItemTheme);
                itemT.gameObject.transform.localScale = Vector3.one;
                levelThemePrevious = _item.Level;
            }

        }

    }

}
