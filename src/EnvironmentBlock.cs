/*
 * Turns one map cell string into a block's look. SetBlock branches on typePrimary, which must be
 * set first, then picks a sprite sheet and a frame from the name split on underscores. It then has
 * GameStageObject spawn a shadow from another frame of the same sheet. GameMap calls it once for
 * each non-empty cell of each layer.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class EnvironmentBlock : GameStageObject
{
    static Dictionary<string, int> BLOCK_MAP;
    
    public EnvironmentBlock() { }

    public void SetBlock (string blockName)
    {
        
        string[] data = blockName.Split(new char[] { '_' });
        int shadowIndex = 0;

        if(typePrimary == "worlObjects")
        {
            // The third part is read before the prefix is checked, so every worlObjects name needs
            // at least three parts; "4Block_0_C" gives letter C, frame 2 and shadow frame 6.
            int sprite = StringCharacterToInt(data[2]);
            if (data[0] == "4Block") 
            {
                UseSpriteSheet("images/environment/4Block_0");
                SetSprite(sprite);
                shadowIndex = sprite + 4;
                
            }
            else if (data[0] == "1Block") 
            {
                // 1Block replaces the letter's value with the integer second part: "1Block_3_A"
                // gives frame 3 and shadow 7.
                sprite = int.Parse(data[1]);
                UseSpriteSheet("images/environment/1Block");
                SetSprite(sprite);
                shadowIndex = sprite + 4;
            }
            else if (data[0] == "9Block") 
            {
                UseSpriteSheet("images/environment/9Block_0");
                SetSprite(sprite); 

                // Here the shadow offset is 9, not 4: letter E gives frame 4 and shadow 13.
                shadowIndex = sprite + 9;
            }
            else
            {
                // An unknown prefix shows frame 0 and leaves shadowIndex at 0, so a shadow is
                // still made.
                UseSpriteSheet("images/environment/1Block");
                SetSprite(0);  
                Debug.Log("block name: " + blockName);              
            }
        }
        else if (typePrimary == "indestructable")
        {
            int id = int.Parse(data[0]);
            UseSpriteSheet("images/environment/environmentIndestructable");
            SetSprite(id);
            shadowIndex = id + 4;
            
        } 
        else if (typePrimary == "destroyable")
        {
            int id = int.Parse(data[0]);
            UseSpriteSheet("images/environment/environmentDestroyable");
            SetSprite(id);
            shadowIndex = id + 4;
        }
        else if (typePrimary == "nonWalkTiles")
        {
            int id = 0;
            UseSpriteSheet("images/environment/nonWalkTile");
            SetSprite(id);
            // -1 tells ShadowCreate to make no shadow.
            shadowIndex = -1;
        }
        else
        {
            Debug.Log("no match for typePrimary: " + typePrimary);
            // Returning here skips ShadowCreate, so an unmatched type gets neither sprite nor
            // shadow.
            return;
        }
        ShadowCreate(shadowIndex);
    }
    void Start ()
    {

    }
    
    int StringCharacterToInt(string str)
    {
        switch (str)
        {
            case "A": return 0;
            case "B": return 1;
            case "C": return 2;
            case "D": return 3;
            case "E": return 4;
            case "F": return 5;
            case "G": return 6;
            case "H": return 7;
            case "I": return 8;
        }
        return 0;
    }
}
