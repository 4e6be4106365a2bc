/*
 * Builds a readable colour list for a cat. For each colour it looks up localised text under the
 * key cat_colour_ followed by the colour's enum number, and joins the results with " + ", e.g. two
 * colours give "A + B". A cat with no colours yields an empty string.
 */
using System.Collections.Generic;

public class CatUIUtils
{
    public static string GetCatColourString(CatCardCatData catData, LocalisationService localisation)
    {
        List<CatCardCatData.Colour> colours = catData.colours;
        string colourString = string.Empty;

        for (int i = 0; i < colours.Count; ++i)
        {
            if (i != 0) 
            {
                colourString += " + ";
            }

            string colourKey = "cat_colour_" + (int)colours[i];
            colourString += localisation.GetText(colourKey);
        }

        return colourString;
    }
}
