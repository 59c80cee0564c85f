/*
 * Go places a bubble, then each DoUpdate lifts it from start_y by accel times the squared seconds
 * since Go, so it rises ever faster.
 */
using UnityEngine;

public class SplashBubble : MonoBehaviour {
    private float gravityScale;

    private float accel;
    private float set_ts;
    private float start_y;

    public void Go(float x, float y, float z, float s){
        transform.position = new Vector3(x, y, z);
        transform.localScale = new Vector3(s,s,s);
        // Random.value spreads accel between 0.2 and 0.21.
        accel = 0.2f + 0.01f * Random.value;
        start_y = y;
        set_ts = Time.time;
    }

    public void DoUpdate(){
        transform.position = new Vector3(transform.position.x, start_y + Mathf.Pow(Time.time - set_ts, 2f) * accel, transform.position.z);
    }
}
