/*
 * Plays a sequence of sprites on a UI Image, showing one sprite every interval frames. It can loop
 * or stop at the end; when it stops at the end, it hides the object. Play starts or resumes
 * playback, and can jump to a given frame. Stop pauses playback and hides the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class SerizalFrameAnimation : MonoBehaviour
{
    public bool isLoop = true;

    public Sprite[] sprites;

    //中间变量声明
    private Image _img;
    private int _imgCount = 0;
    private int _curIndex = 0;
    private bool _isFinished = false;
    private bool _isPlay = false;

    //每帧间隔的帧数
    public int interval = 1;
    private int _count = 0;

    void Awake()
    {
        _img = this.gameObject.GetComponent<Image>();
        // The sprite count is cached here, so sprites assigned after Awake do not change the range
        // used.
        _imgCount = sprites.Length;
    }

    public void Play(int frame = 0)
    {
        // A finished non-looping run restarts from the first sprite.
        if (_isFinished)
        {
            _isFinished = false;
            _curIndex = 0;
        }
        // Only indices from 1 to count-1 jump and are shown at once. Zero, negative and
        // out-of-range values keep the current index.
        if (frame != 0 && frame > 0 && frame < _imgCount)
        {
            _curIndex = frame;
            _img.overrideSprite = sprites[_curIndex];
            _img.SetNativeSize();
        }
        _isPlay = true;
    }

    public void Stop()
    {
        _isPlay = false;
        _img.gameObject.SetActive(false);
    }

    public int getCurFrameIndex()
    {
        return _curIndex;
    }

    // Use this for initialization
    void Start()
    {   }

    // Update is called once per frame
    void Update()
    {
        if (!_isFinished && _isPlay)
        {
            // With interval 3, a sprite is shown when _count is 0, nothing happens for counts 1
            // and 2, and the next sprite is shown at count 3. This gives one sprite every three
            // frames.
            if (_count % interval == 0)
            {
                _count = 0;
                _img.overrideSprite = sprites[_curIndex];
                _img.SetNativeSize();

                _curIndex++;
                if (_curIndex >= _imgCount)
                {
                    if (isLoop)
                    {
                        _curIndex = 0;
                    }
                    else
                    {
                        _isFinished = true;
                        _img.gameObject.SetActive(false);
                    }
                }
            }
            _count++;

           
        }
    }
}
