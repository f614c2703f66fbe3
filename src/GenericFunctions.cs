using System.Collections.Generic;
using UnityEngine;
/*
 Wraps up various basic functions for use through the app.
*/

public class GenericFunctions{
    /// <summary>
    /// Degrees per radian, used to convert between Mathf's radian trig and the degree angles used
    /// across the game.
    /// </summary>
    private const float RADEG = 57.295776f; // = 180 / PI
    
    //used by methods for anyone to call i.e. GenericFunctions.DIR_UP
    public const int DIR_UP = 0;
    const int DIR_UP_RIGHT = 1;
    const int DIR_UP_LEFT = 2;
    public const int DIR_RIGHT = 3;
    public const int DIR_LEFT = 4;
    public const int DIR_DOWN = 5;
    const int DIR_DOWN_LEFT = 6;
    const int DIR_DOWN_RIGHT = 7;

    public GenericFunctions(){}
    
    /// <summary>
    /// Returns the angle in degrees of point 2 as seen from point 1, in the range -180 to 180 from
    /// Atan2, with 0 pointing along +x and 90 along +y.
    /// </summary>
    public static float relativeDirectionAngle(float x1, float y1, float x2, float y2){
        float retAngDegrees = 0;
        float dx = 0;
        float dy = 0;
        
        //the first x and y coords are relative to the second
        dx = x2 - x1;
        dy = y2 - y1;

        float globAngRads = Mathf.Atan2(dy, dx);
        retAngDegrees = globAngRads * RADEG;
        
        return retAngDegrees;
    }
    
    public static float getHypotenuse(float x1, float y1, float x2, float y2){
        float retHypotenuse = 0;
        float dx = 0;
        float dy = 0;
        
        dx = x2 - x1;
        dy = y2 - y1;
        retHypotenuse = Mathf.Sqrt((dx*dx) + (dy*dy));
        
        return retHypotenuse;
    }
    
    /// <summary>
    /// The angle is in degrees and is converted to radians before Cos, so it can take the output of
    /// relativeDirectionAngle directly.
    /// </summary>
    public static float getDistanceOpposite(float angle, float hypot){
        float retOpp = Mathf.Cos(angle / RADEG) * hypot;
        return retOpp;
    }
    
    /// <summary>
    /// Same degree convention as getDistanceOpposite but uses Sin, so the two together split hypot
    /// into its Cos and Sin components.
    /// </summary>
    public static float getDistanceAdjacent(float angle, float hypot){
        float retAdj = Mathf.Sin(angle / RADEG) * hypot;
        return retAdj;
    }
    
    //merge the second list into the first by attaching the to the end of A.
    public static LinkedList<Object> ListMergeBToA(LinkedList<Object> listA, LinkedList<Object> listB){
        if(listA == null || listB == null){
            Debug.Log("list a or b is null");
            return null;
        }
        foreach(Object it in listB){
            listA.AddLast(it);
        }
        return listA;
    }
    
    //convert a string to a 2d array, from https://gamedev.stackexchange.com/questions/52498/splitting-csv-file-into-2d-array-in-c-sharp
    public static string[,] stringTo2DArray(string str, int rows, int cols, string splitParam){
        // An empty string returns null, not an empty grid.
        if(str.Length > 0){
            //before we sort, create blank 2d array
            string[,] grid = new string[rows, cols];
            //parse the array into arrays of column rows for the array.
            string[] arrayLines = str.Split(splitParam[0]);
            int count = 0;
            for(int i = 0; i < rows; i++){
                for(int j = 0; j < cols; j++){
                    // Cells are filled row by row, so the string needs at least rows * cols pieces
                    // or this throws; any extra pieces are ignored.
                    grid[i, j] = arrayLines[count];
                    count++;
                }
            }
            return grid;
        }
        return null;
    }
    
    //sorts a game objects z position relative to its y position
    public static void SortZOnY(GameObject go){
        Vector3 goPos = go.transform.position;

        // Z grows with y by y / SORT_Z_ON_Y_SCALE on top of Z_ENVIRONMENT, so objects at different
        // heights get different depths.
        float newPosZ = Config.Z_ENVIRONMENT + (goPos.y / Config.SORT_Z_ON_Y_SCALE);
        Vector3 finalGoPos = goPos;
        finalGoPos.z = newPosZ;

        go.transform.position = finalGoPos;
    }
    
    /*
     rect1PosX, rect1PosY, rect1Width and rect1Height like on unity: the x pos, ypos, the width, and the height for the first rect
     returns the x and y distance of overlap of one rect over another, positive if 1->2, negative if 2->1
     also returns a string containing the dimension with the greatest difference (y, x, or equal if they are equal)
    */
    public static DataContainer.RectOverlapResult RectOverlapDistance(float rect1PosX, float rect1PosY, float rect1Width, float rect1Height, float rect2PosX, float rect2PosY, float rect2Width, float rect2Height){
        float xDiff = 0;
        float yDiff = 0;
        DataContainer.RectOverlapResult ret = new DataContainer.RectOverlapResult();
        
        if(rect1PosX <= rect2PosX){
            xDiff = (rect1PosX + (rect1Width / 2)) - (rect2PosX - (rect2Width/2));
        } else if(rect1PosX > rect2PosX){
            xDiff = (rect1PosX - (rect1Width / 2)) - (rect2PosX + (rect2Width/2));
        } else {}
        //y additions
        if(rect1PosY <= rect2PosY){
            yDiff = (rect1PosY + (rect1Height / 2)) - (rect2PosY - (rect2Height/2));
        } else if(rect1PosY > rect2PosY){
            yDiff = (rect1PosY - (rect1Height / 2)) - (rect2PosY + (rect2Height/2));
        } else {}
        
        string greatestRectDiff = string.Empty;
        //this should sort of work for rects passed in but if the user has a 100 px tall and 5 px wide box for some reason
        //then we'de might want to compare distance between axis from closest sides, 
        //this just returns the axis with greatest difference
        //without this, colliding boxes at different distance between the dimensions works correctly but the 
        //result could reflect weirdly wrong results if distance is greater than a threshold
        if(Mathf.Abs(xDiff) < Mathf.Abs(yDiff)){
            greatestRectDiff = "y";
        } else if(Mathf.Abs(xDiff) > Mathf.Abs(yDiff)){
            greatestRectDiff = "x";
        } else if(Mathf.Abs(xDiff) == Mathf.Abs(yDiff)){
            greatestRectDiff = "equal";
        }
        ret.overlapX = xDiff;
        ret.overlapY = yDiff;
        ret.greatestDiff = greatestRectDiff;
        
        return ret;
    }

    public static int GetDirection4DFromAngle(float angle){
        int retColIdx = -1;
        // Boundaries are shared and the first match wins, so 45 and -45 give right, 135 gives up
        // and -135 gives left. Angles outside -180..180 return -1.
        if(angle >= -45 && angle <= 45){
            //right
            retColIdx = DIR_RIGHT;
        } else if(angle >= 45 && angle <= 135){
            //up
            retColIdx = DIR_UP;
        } else if((angle >= 135 && angle <= 180) || (angle <= -135 && angle >= -180)){
            //left
            retColIdx = DIR_LEFT;
        } else if(angle >= -135 && angle <= -45){
            //down
            retColIdx = DIR_DOWN;
        } else {
            //could not determine direction from rotation
        }
        return retColIdx;
    }
    
    //convert hex string to Unity color class
    public static Color HexToColor(string hex) {
        // Expects exactly six hex digits with no leading '#'. Any other length gives a default
        // Color with all channels at zero. Non-hex digits make byte.Parse throw.
        if(hex.Length != 6){
            Debug.Log("HexToColor() hex string must be correct length: " + hex.Length + "/6");
            return new Color();
        }
        //extract and convert individual color channels
        byte red = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
        byte green = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
        byte blue = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
        //convert to unity format
        float finalR = red / 255f;
        float finalG = green / 255f;
        float finalB = blue / 255f;
        // Alpha is always fully opaque.
        float finalA = 1;
        //create object
        Color c = new Color(){
            r = finalR,
            g = finalG,
            b = finalB,
            a = finalA
        };

        return c;
    }
    
    //(number, nearest tenth)
    /*round n to nth decimal, i.e. 
    round(9.446, 10) => 9.4
    round(9.446, 100) => 9.45
    round(9.446, 1000) => 9.446
    */
    public static float RoundToDecimal(float n, int nth){
        // nth should be a power of ten. Mathf.Round sends exact halves to the even number, and
        // float precision can shift the last digit.
        float finNumber = Mathf.Round(n * nth) / nth;
        return finNumber;
    }
}
