/*
 * Builds, in Awake, the lookup tables other code reads for theming: background sprites from
 * Resources, two parallel ten-entry unit color arrays, a ten-entry player color array and a skin
 * color dictionary keyed "01" to "14". Every color comes from a fixed HTML hex string parsed by
 * ColorUtility.TryParseHtmlString. Manager indexes the unit arrays and bgSprite by Level modulo
 * ten, so slot i of unit_0_Colors, unit_1_Colors and bgSprite together form one level's theme.
 */
using System.Collections.Generic;
using UnityEngine;

public class ColorManager : MonoBehaviour
{
    /// <summary>
    /// Ten slots, all filled in Awake, with index 0 written last.
    /// </summary>
    public Color[] playerColors = new Color[10];
    /// <summary>
    /// Read by Manager.SetColor at index Level % 10 for the first unit material; entry i pairs with
    /// unit_1_Colors[i].
    /// </summary>
    public Color[] unit_0_Colors = new Color[10];
    public Color[] unit_1_Colors = new Color[10];
    /// <summary>
    /// Only ten slots, so an eleventh sprite under Texture/Bg would throw IndexOutOfRangeException
    /// in Awake.
    /// </summary>
    public Sprite[] bgSprite = new Sprite[10];

    /// <summary>
    /// Keys use the same two-digit ids, "01" to "14", that Condition uses for its achievements.
    /// </summary>
    public Dictionary<string, Color> skinDict = new Dictionary<string, Color>();

    private void Awake()
    {
        sbyte index = 0;
        foreach (var item in Resources.LoadAll("Texture/Bg", typeof(Sprite)))
        {
            // Post-increment stores the first loaded sprite at 0, the next at 1, in the order
            // Resources.LoadAll returns them.
            bgSprite[index++] = item as Sprite;
        }

        // Each pair below is one theme: color_0_N goes to unit_0_Colors[N] and color_1_N to
        // unit_1_Colors[N].
        ColorUtility.TryParseHtmlString("#6C9855", out Color color_0_0);
        ColorUtility.TryParseHtmlString("#566167", out Color color_1_0);

        ColorUtility.TryParseHtmlString("#EE6D80", out Color color_0_1);
        ColorUtility.TryParseHtmlString("#CA4673", out Color color_1_1);

        ColorUtility.TryParseHtmlString("#626CCA", out Color color_0_2);
        ColorUtility.TryParseHtmlString("#543FC3", out Color color_1_2);

        ColorUtility.TryParseHtmlString("#799F52", out Color color_0_3);
        ColorUtility.TryParseHtmlString("#26895E", out Color color_1_3);

        ColorUtility.TryParseHtmlString("#988752", out Color color_0_4);
        ColorUtility.TryParseHtmlString("#B45931", out Color color_1_4);

        ColorUtility.TryParseHtmlString("#56907B", out Color color_0_5);
        ColorUtility.TryParseHtmlString("#396284", out Color color_1_5);

        ColorUtility.TryParseHtmlString("#AC74D6", out Color color_0_6);
        ColorUtility.TryParseHtmlString("#3B6E93", out Color color_1_6);

        ColorUtility.TryParseHtmlString("#D66954", out Color color_0_7);
        ColorUtility.TryParseHtmlString("#842E48", out Color color_1_7);

        ColorUtility.TryParseHtmlString("#828282", out Color color_0_8);
        ColorUtility.TryParseHtmlString("#4F4E4E", out Color color_1_8);

        ColorUtility.TryParseHtmlString("#558A9C", out Color color_0_9);
        ColorUtility.TryParseHtmlString("#BC853F", out Color color_1_9);




        // Parsed straight into the array through out; index 0 comes last in the block, so all ten
        // slots end up set.
        ColorUtility.TryParseHtmlString("#EE7CAE", out playerColors[1]);
        ColorUtility.TryParseHtmlString("#5E7CE5", out playerColors[2]);
        ColorUtility.TryParseHtmlString("#6FA0AE", out playerColors[3]);
        ColorUtility.TryParseHtmlString("#B07C51", out playerColors[4]);
        ColorUtility.TryParseHtmlString("#6D92AE", out playerColors[5]);
        ColorUtility.TryParseHtmlString("#8A85CB", out playerColors[6]);
        ColorUtility.TryParseHtmlString("#918648", out playerColors[7]);
        ColorUtility.TryParseHtmlString("#828282", out playerColors[8]);
        ColorUtility.TryParseHtmlString("#8E71BA", out playerColors[9]);
        ColorUtility.TryParseHtmlString("#937648", out playerColors[0]);

       

        // Changing one side of a pair alone changes only one of the two materials for that level
        // index.
        unit_0_Colors[0] = color_0_0;
        unit_0_Colors[1] = color_0_1;
        unit_0_Colors[2] = color_0_2;
        unit_0_Colors[3] = color_0_3;
        unit_0_Colors[4] = color_0_4;
        unit_0_Colors[5] = color_0_5;
        unit_0_Colors[6] = color_0_6;
        unit_0_Colors[7] = color_0_7;
        unit_0_Colors[8] = color_0_8;
        unit_0_Colors[9] = color_0_9;

        unit_1_Colors[0] = color_1_0;
        unit_1_Colors[1] = color_1_1;
        unit_1_Colors[2] = color_1_2;
        unit_1_Colors[3] = color_1_3;
        unit_1_Colors[4] = color_1_4;
        unit_1_Colors[5] = color_1_5;
        unit_1_Colors[6] = color_1_6;
        unit_1_Colors[7] = color_1_7;
        unit_1_Colors[8] = color_1_8;
        unit_1_Colors[9] = color_1_9;

        // Fourteen skin colors; color_N is stored under N + 1 written with two digits, e.g.
        // color_0 under "01" and color_13 under "14".
        ColorUtility.TryParseHtmlString("#887BBD", out Color color_0);
        ColorUtility.TryParseHtmlString("#FFFFB1", out Color color_1);
        ColorUtility.TryParseHtmlString("#208600", out Color color_2);
        ColorUtility.TryParseHtmlString("#FE1188", out Color color_3);
        ColorUtility.TryParseHtmlString("#FFD706", out Color color_4);
        ColorUtility.TryParseHtmlString("#FB910F", out Color color_5);
        ColorUtility.TryParseHtmlString("#DA041C", out Color color_6);
        ColorUtility.TryParseHtmlString("#AC5E29", out Color color_7);
        ColorUtility.TryParseHtmlString("#FF5317", out Color color_8);
        ColorUtility.TryParseHtmlString("#FEC017", out Color color_9);
        ColorUtility.TryParseHtmlString("#02D6FE", out Color color_10);
        ColorUtility.TryParseHtmlString("#9FCDE6", out Color color_11);
        ColorUtility.TryParseHtmlString("#BCB4B1", out Color color_12);
        ColorUtility.TryParseHtmlString("#E49B56", out Color color_13);

        skinDict["01"] = color_0;
        skinDict["02"] = color_1;
        skinDict["03"] = color_2;
        skinDict["04"] = color_3;
        skinDict["05"] = color_4;
        skinDict["06"] = color_5;
        skinDict["07"] = color_6;
        skinDict["08"] = color_7;
        skinDict["09"] = color_8;
        skinDict["10"] = color_9;
        skinDict["11"] = color_10;
        skinDict["12"] = color_11;
        skinDict["13"] = color_12;
        skinDict["14"] = color_13;
    }
}
