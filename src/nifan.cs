/*
 * Moves an enemy left until it draws level with the player's x. It then turns toward the player's
 * height, moving right and vertically, and flies straight right once it has crossed that height.
 * Each step moves 3 units per second on each axis it uses.
 */
using UnityEngine;

public class nifan : MonoBehaviour
{
    private int dir;
    public int state; // 0:横ちうしん,1:角度決め,2:上or下,3:そのままヤン

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 p = Player.instance.transform.position;// プレイヤーの座標
        if(state == 0) // 横に進む
        {
            transform.position += Time.deltaTime * new Vector3(-3f, 0f, 0f); // 速度3
            if (p.x + 0.3 > transform.position.x) state = 1; // プレイヤーのx座標が小さいなら下へ
        }
        else if(state == 1) // 上Or下か選ぶ
        {
            // dir is picked once: +3 (up) if the player is higher, otherwise -3.
            dir = (p.y > transform.position.y) ? 3 : -3;
            state = 2;
            return;
        }
        else if(state == 2) // 曲がって逃げる
        {
            transform.position += Time.deltaTime * new Vector3(3f, dir, 0f);
            // up時、プレイヤーy座標の方が高かったら
            // down時、プレイヤーy座標の方が低かったら
            if ((p.y > transform.position.y && dir == -3) 
                || (p.y < transform.position.y && dir == 3))
                state = 3;
            return;
        }
        else if(state == 3) // 横に進む
        {
            transform.position += Time.deltaTime * new Vector3(3f, 0f, 0f);
            return;
        }
    }
}
