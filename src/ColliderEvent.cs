/*
 * Relays this object's 2D collision and trigger callbacks to four UnityEvents that can be assigned
 * in the Inspector. Each callback first stores the other collider in colliderTarget, so listeners
 * read the current contact from that field. Exit callbacks overwrite the field too, so it holds
 * the last collider to enter or leave.
 */
using UnityEngine;
using UnityEngine.Events;

public class ColliderEvent : MonoBehaviour {
	
	public Collider2D colliderTarget;

    /// <summary>
    /// Serialized so listeners can be wired in the Inspector; the read-only property lets code add
    /// listeners without replacing the event itself.
    /// </summary>
    [SerializeField]
    protected UnityEvent _onTriggerEnter = new UnityEvent();

    public UnityEvent onTriggerEnter
    {
        get
        {
            return this._onTriggerEnter;
        }
    }

    [SerializeField]
    protected UnityEvent _onTriggerExit = new UnityEvent();

    public UnityEvent onTriggerExit
    {
        get
        {
            return this._onTriggerExit;
        }
    }

    [SerializeField]
    protected UnityEvent _onColliderEnter = new UnityEvent();

    public UnityEvent onColliderEnter
    {
        get
        {
            return this._onColliderEnter;
        }
    }

    [SerializeField]
    protected UnityEvent _onColliderExit = new UnityEvent();

    public UnityEvent onColliderExit
    {
        get
        {
            return this._onColliderExit;
        }
    }
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void OnCollisionEnter2D( Collision2D coll )
	{
		Debug.Log("coll: " + coll);
		
		// Collision2D.collider is the other object's collider, the same thing the trigger
		// callbacks store.
		colliderTarget = coll.collider;
		
		this._onColliderEnter.Invoke();
	}
		
	void OnCollisionExit2D( Collision2D coll )
	{
		Debug.Log("coll: " + coll);
		
		colliderTarget = coll.collider;
		
		this._onColliderExit.Invoke();
	}
	
	void OnTriggerEnter2D( Collider2D other )
	{	
		Debug.Log ("Enter: " + other.name);
		
		colliderTarget = other;
		
		this._onTriggerEnter.Invoke();
	}
	
	void OnTriggerExit2D( Collider2D other )
	{
		Debug.Log("Exit: " + other.name);
		
		colliderTarget = other;
		
		this._onTriggerExit.Invoke();
	}
}
