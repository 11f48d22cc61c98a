/*
 * Records the first touch's path as screen points and draws it over the camera view after
 * rendering. Update pushes points into a ring that skips points too close to the last one, and a
 * new touch clears the old path. OnPostRender maps each point onto a plane just beyond the near
 * clip plane and draws segments between neighbours with GL.
 */
using UnityEngine;

public class BW_Info_Screen_Path : MonoBehaviour
{
	private class ScreenPoints
	{
		public const int POINTS_COUNT = 128;
		/// <summary>
		/// One slot always stays empty, so the ring holds at most 127 points.
		/// </summary>
		public Vector2[] points = new Vector2[POINTS_COUNT];
		private const float MIN_POINTS_STEP = 10f;
		private int _head;
		private int _tail;

		public int head { get{return _head;}}
		public int tail { get{return _tail;}}

		public void init()
		{
			clear();
		}
		public void clear()
		{
			_head = _tail = 0;
		}
		public bool isEmpty()
		{
			return _head == _tail;
		}
		public bool isFull()
		{
			return _head == next (_tail);
		}
		public int next(int index)
		{
			return (index + 1) % POINTS_COUNT;
		}

		public void push(Vector2 point)
		{
			// Skips points within 10 pixels of the last pushed one, which is found by stepping
			// back from _tail with wraparound.
			if(!isEmpty() && Vector2.Distance(point, points[(_tail + POINTS_COUNT - 1) % POINTS_COUNT]) < MIN_POINTS_STEP)
			{
				return;
			}
			points[_tail] = point;
			_tail = next (_tail);
			
			// On overflow the oldest point is dropped.
			if(_tail == _head)
			{
				_head = next (_head);
			}
		}
	}

	ScreenPoints screenPoints = new ScreenPoints();
	
	public bool isInputing = false;
	public bool isDrawing = false;
	
	private Vector3 drawPlaneBottomLeft;
	private Vector3 drawPlaneRight;
	private Vector3 drawPlaneUp;
	private float drawPlaneHeight;
	private float drawPlaneWidth;
	private static float drawPlaneDistance;

	private Material lineMaterial;
	public Color lineColor = new Color(1, 1 ,1 , 0.5f);
	
	void Start()
	{
		isDrawing = isInputing = true;
		initDrawPlane();
		
		screenPoints.init();
	}
	
	void Update()
	{
		if(isInputing && Input.touchCount > 0)
		{
			Touch touch = Input.touches[0];
			if(touch.phase == TouchPhase.Began)
			{
				screenPoints.clear();
			}
			screenPoints.push(touch.position);
		}
	}
	
	// init the plane in front of the camera, points transform to the plane
	public void initDrawPlane()
	{
		// Find out the end points of the plane
		drawPlaneDistance = camera.nearClipPlane + 1;
		// Frustum height at that distance is 2 * tan(fov/2) * distance: with a 60 degree field of
		// view and a 0.3 near plane, 2 * 0.577 * 1.3 is about 1.5 units.
		drawPlaneHeight = 2.0f * Mathf.Tan(camera.fieldOfView / 2f * Mathf.Deg2Rad) * drawPlaneDistance;
		drawPlaneWidth = drawPlaneHeight * Screen.width / Screen.height;
		// Built from the camera's axes and position at the time this runs, so the plane does not
		// follow later camera moves unless this is called again.
		drawPlaneBottomLeft = transform.forward * drawPlaneDistance - transform.up * drawPlaneHeight / 2.0f - transform.right * drawPlaneWidth / 2.0f;
		drawPlaneBottomLeft += transform.position;
		
		drawPlaneRight = transform.right * drawPlaneWidth;
		drawPlaneUp = transform.up * drawPlaneHeight;
	}
	
	public Vector3 screenPointToWorld_CameraNearPlane(Vector2 screenPoint)
	{
		// Maps by screen fractions, so the screen centre lands on the plane's centre.
		Vector3 rightPos = drawPlaneRight * (screenPoint.x / Screen.width);
		Vector3 upPos = drawPlaneUp * (screenPoint.y / Screen.height);
		return drawPlaneBottomLeft + rightPos + upPos;
	}
	
	// ####################################
	// function that is actually initialize our line material that is build in the Unity line extractor shader 
	// ####################################
	void CreateLineMaterial() {
	    // Built once and reused on later frames.
	    if( !lineMaterial ) {
	        lineMaterial = new Material( "Shader \"Lines/Colored Blended\" {" +
	            "SubShader { Pass { " +
	            "    Blend SrcAlpha OneMinusSrcAlpha " +
	            "    ZWrite Off Cull Off Fog { Mode Off } " +
	            "    BindChannels {" +
	            "      Bind \"vertex\", vertex Bind \"color\", color }" +
	            "} } }" );
	        lineMaterial.hideFlags = HideFlags.HideAndDontSave;
	        lineMaterial.shader.hideFlags = HideFlags.HideAndDontSave;
	    }
	}

	// Will be called after all regular rendering is done
	void OnPostRender() {
		if(isDrawing && !screenPoints.isEmpty())
		{
		    CreateLineMaterial();
		    // set the current material
		    lineMaterial.SetPass( 0 );
		  
		    GL.Begin( GL.LINES );
		    GL.Color(lineColor);
		    // Stops one before tail, so n points give n - 1 segments; GL.LINES takes separate
		    // pairs, so each shared point is sent twice.
		    for (int i = screenPoints.head; screenPoints.next(i)!=screenPoints.tail; i = screenPoints.next(i)) {
				GL.Vertex(screenPointToWorld_CameraNearPlane(screenPoints.points[i]));
				GL.Vertex(screenPointToWorld_CameraNearPlane(screenPoints.points[screenPoints.next (i)]));
		    }
		    
		    GL.End();
		}
	}
}
