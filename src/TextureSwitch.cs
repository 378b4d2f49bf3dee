/*
 * Cycles this object's DynamicAsset url through path, counting frames rather than time. Switching
 * starts at Start when isAutoStart is set, or when Play is called.
 */
using UnityEngine;

public class TextureSwitch : MonoBehaviour
{
    public string[] path;
    public int switchInterval;
    public bool isAutoStart;
    
    private bool _start;
    private int _nowFrame;
    private int _nowTick;

    // Use this for initialization
    void Start ()
    {
        if (isAutoStart)
        {
            _start = true;
        }
    }

    public void Play()
    {
        _start = true;
    }

    public void Stop()
    {
        _start = false;
    }

    /// <summary>
    /// Setting a frame does not move _nowFrame, so playback resumes from its own index. A negative
    /// index throws.
    /// </summary>
    public void SetFrame(int index)
    {
        if (index < path.Length)
        {
            gameObject.GetComponent<DynamicAsset>().url = path[index];
        }
    }
	
	void Update ()
	{
	    // With switchInterval 3 the first switch happens on the 4th frame, then every 3 frames. It
	    // shows path[1] first, because _nowFrame is incremented before use.
	    if (_nowTick >= switchInterval)
	    {
	        if (_start)
	        {
	            _nowTick = 0;
	            _nowFrame++;
	            if (_nowFrame >= path.Length)
	            {
	                _nowFrame = 0;
	            }

	            gameObject.GetComponent<DynamicAsset>().url = path[_nowFrame];
            }
        }
	    // The counter keeps rising while stopped, so after Play the frame switches on the very
	    // next update.
	    _nowTick++;
    }
}
