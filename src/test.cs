/*
 * Every GUI frame, shows in red 40-point labels the dot product (1) and angle (45 degrees) between
 * the fixed vectors (1,1,0) and (0,1,0).
 */
using UnityEngine;

public class test : MonoBehaviour {

    private Vector3 vector1;
    private Vector3 vector2;
	// Use this for initialization
	void Start () {
        vector1 = new Vector3(1, 1, 0);
        vector2 = new Vector3(0, 1, 0);
	}
	
	void OnGUI()
    {
        GUIStyle headerstyle = new GUIStyle();
        headerstyle.normal.background = null;
        headerstyle.normal.textColor = new Color(1f, 0f, 0f);
        headerstyle.fontSize = 40;
        float Dot = Vector3.Dot(vector1, vector2);
        // Taking the arc cosine of the normalized dot product gives the same 45 degrees that
        // Vector3.Angle returns.
        float Arc =  Mathf.Acos(Vector3.Dot(vector1.normalized, vector2.normalized)) * Mathf.Rad2Deg;

        float Angle = Vector3.Angle(vector1, vector2);
        GUILayout.Label("向量a，b的点积为：" + Dot, headerstyle);
        GUILayout.Label("向量a，b的夹角为：" + Angle, headerstyle);
    }
}
