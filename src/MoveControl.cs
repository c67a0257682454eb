/*
 * Moves the object each frame by the first touch's drag delta in pixels, times speed and frame
 * time, so a still or absent touch leaves it in place.
 */
using UnityEngine;

public class MoveControl : MonoBehaviour {

    // 速度
    const float speed = 3f;

    // Update is called once per frame
    void Update ()
    {
        float h, v;
        GetMobile(out h, out v);
        // Example: a 10-pixel drag at 60 fps moves 10 * 3 / 60 = 0.5 units.
        transform.position += new Vector3(h, v) * speed * Time.deltaTime;
    }

    /// <summary>
    /// 获取触屏输入数据------------仅能在手机端运行
    /// </summary>
    private void GetMobile(out float h, out float v)
    {
        if (Input.touchCount > 0)
        {
            // Only a moving touch counts; touches in any other phase give zero.
            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                Vector2 delta = Input.GetTouch(0).deltaPosition;
                h = delta.x;
                v = delta.y;
            }
            else
                h = v = 0;
        }
        else
        {
            h = v = 0;
        }
    }

    /// <summary>
    /// 获取电脑输入数据
    /// </summary>
    private void GetDesktop(out float h, out float v)
    {
        h = Input.GetAxis("Horizontal");
        v = Input.GetAxis("Vertical");
    }

}
