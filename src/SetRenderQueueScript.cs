/*
 * At start, sets the render queue from renderQue (default 2000) on this object's Image material
 * and Renderer material. Renderer.material already returns a per-object instance, so only the
 * Image needs an explicit copy.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetRenderQueueScript : MonoBehaviour
{

    public int renderQue = 2000;

    void Start()
    {
        if (GetComponent<Image>() != null)
        {
            // need to instantiate a material to overcome the default one.
            GetComponent<Image>().material = new Material(GetComponent<Image>().material);
            GetComponent<Image>().material.renderQueue = renderQue;
        }

        if (GetComponent<Renderer>() != null)
        {
            GetComponent<Renderer>().material.renderQueue = renderQue;
        }
    }
}
