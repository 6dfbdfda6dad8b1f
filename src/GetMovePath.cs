/*
 * Builds a list of 100 points along a randomised quadratic Bézier curve from a start position to
 * an end position. A control point is picked near the midpoint and offset by a random amount
 * scaled to half the start-to-end distance. The direction of that offset is set by the move type,
 * and each point is evaluated by nested Lerps.
 */
using UnityEngine;
using System.Collections.Generic;

public class GetMovePath
{
    public GetMovePath()
    {
    }

    public static List<Vector3> GetDiamondMovePath(Vector3 startPos, Vector3 endPos, ParticleMoveType type = ParticleMoveType.LeftUp)
    {
        // Only x and y are kept; z is set to zero, so the whole path lies in the z = 0 plane.
        Vector3 start = new Vector3(startPos.x, startPos.y);
        Vector3 target = new Vector3(endPos.x, endPos.y);

        float dis = Vector3.Distance(start, target)/2;
        
        float midX = (start.x+target.x)/2;
        float midY = (start.y+target.y)/2;

        float controlX = 0;
        float controlY = 0;
        switch (type)
        {
            case ParticleMoveType.LeftUp:
                controlX = midX + UnityEngine.Random.Range(-dis, -dis/4);
                controlY = midY + UnityEngine.Random.Range(dis, dis/4);
                break;
            case ParticleMoveType.LeftUpSmall:
                controlX = midX + UnityEngine.Random.Range(-dis/2, -dis/4);
                controlY = midY + UnityEngine.Random.Range(dis/2, dis/4);
                break;
            case ParticleMoveType.RightUpSmall:
                controlX = midX + UnityEngine.Random.Range(dis/2, dis/4);
                controlY = midY + UnityEngine.Random.Range(dis/2, dis/4);
                break;
            case ParticleMoveType.Circle:
                controlX = midX + UnityEngine.Random.Range(-dis/2, dis/2);
                controlY = midY + UnityEngine.Random.Range(-dis/2, dis/2);
                break;
            default:
                controlX = midX + UnityEngine.Random.Range(-dis, -dis/4);
                controlY = midY + UnityEngine.Random.Range(dis, dis/4);
                break;
        }

        Vector2 controlPoint = new Vector2(controlX, controlY);

        List<Vector3> positions = new List<Vector3>();
        
        // Vector3.Lerp clamps t to the range 0 to 1, and node/each exceeds 1 from node = each
        // onward. So the curve reaches the target after 25 to 50 nodes, and the remaining entries
        // all equal the target. With each = 40, node 20 is the curve's halfway parameter t = 0.5.
        float each = UnityEngine.Random.Range(25f, 50f);
        for (int node = 0; node < 100; node++)
        {
            Vector3 pos1 = Vector3.Lerp(start, controlPoint, node/each); 
            Vector3 pos2 = Vector3.Lerp(controlPoint, target, node/each); 
            
            Vector3 pos3 = Vector3.Lerp(pos1, pos2, node/each); 
            
            positions.Add(pos3);
        }

        for (int i = 1; i < positions.Count; i++) {
            positions[i-1] = Vector3.Lerp(positions[i-1], positions[i], 1);    
        }
        
        return positions;
    }

}
