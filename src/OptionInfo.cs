/*
 * Ring buffer of player positions, filled with the start point by Init so options read that point
 * until enough moves are recorded.
 */
using UnityEngine;

public class OptionInfo
{
    private Player player;
    const int maxList = 1919;
    float[] xList = new float[maxList];
    float[] yList = new float[maxList];
    int head;

    public void Init(float x, float y, Player player)
    {
        this.player = player;
        for (int i = 0; i < maxList; i++)
        {
            xList[i] = x;
            yList[i] = y;
        }
    }

    public void Apply(float x, float y)
    {
        xList[head] = x;
        yList[head] = y;
        head++;
        if (head >= maxList)
        {
            head = 0;
        }
    }
    
    public (float x, float y) GetPos(int optionNumber)
    {
        // Index head - 1 is the newest sample; with head 50, option 1 and distance 100, the index
        // -50 wraps to maxList - 50.
        int i = head - optionNumber * player.optionDistance;
        i %= maxList;
        if (i < 0)
            i += maxList;
        return (xList[i], yList[i]);
    }
}
