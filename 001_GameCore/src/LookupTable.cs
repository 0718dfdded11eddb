using UnityEngine;

[CreateAssetMenu(menuName = "Emoji Blast/Lookup Table")]
public class LookupTable : ScriptableObject
{
    // this should store data on the different categories fo things we can spawn from the engine
    // a category would be tiles, special tile, color tiles,
    // the idea is this is an id/value pair plus some filler just for QoL like a name and an icon


    public LookUpCategory[] categories;

    public Sprite GetUISprite(int index)
    {
		var category = 0;
		for (category = 0; category < categories.Length; category++)
		{

			var c = categories[category];
			if(index >= c.Start && index <= c.End)
			{
				return c.GetUISprite(index);
			}
		}
        return Sprite.Create(Texture2D.blackTexture, new Rect(0.0f, 0.0f, 1.0f, 1.0f), Vector2.zero);
    }
}
