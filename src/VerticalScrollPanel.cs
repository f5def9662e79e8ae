/*
 * Drags a content transform vertically with inertia and spring-back. A press stops any running
 * iTween on the content and records its position and the press time. Each frame, and only while
 * mPressTime is zero, the content coasts by a decaying Velocity. Once coasting ends, it is eased
 * back toward ScrollMinY or ScrollMaxY if it lies outside them.
 */
using UnityEngine;

public class VerticalScrollPanel : GUIPanel {
	public Transform ScollViewContent;
	/// <summary>
	///   ScrollView可视区域
	/// </summary>
	public Rect ViewRect;
	public Vector3 Velocity;//初始速率
	public float Elasticity = 10.0f;//弹力系数
	public float Decelerate = 50.0f;//减速系数
	public float SpaceTime = 0.5f; //间隔时间
	public float ScrollMinY;//内容最小y，即最低高度
	public float ScrollMaxY;//内容最大y，即最高高度
	private bool mIsScrolling = false;//是否还在惯性滚动
	private float mDecelerate = 0;//本次减速距离
	private float mPressTime = 0.0f; //点下的时间
	private Vector2 mOriginPosition;//按下时，content坐标
	
	public exSoftClip clip;
	// Use this for initialization
	void Start () {
		// The visible area starts at the origin and takes the clip's width and height.
		ViewRect = new Rect(0, 0, clip.width, clip.height);//此处为了方便，直接用了物体的里的数据。
	}
	
	public override void OnButtonDown (Transform iTransform)
	{
		base.OnButtonPressed(iTransform);
		iTween.Stop(ScollViewContent.gameObject);//停止弹性动画
		mOriginPosition = ScollViewContent.localPosition;//记录content坐标。
		mPressTime=Time.time;//记录点下的时间
	}
	
	
	// Update is called once per frame
	public void Update () {
		if (mPressTime == 0.0f)//手离开了才执行
		{
			if (mIsScrolling)//如果proup时还有滑动速度
			{
				if (Velocity.magnitude>0.5f)
				{
					// Slerp with t = Time.deltaTime removes about that fraction of the speed each
					// frame, so at 60 fps roughly 1.7% is lost per frame.
					Velocity=Vector3.Slerp(Velocity,Vector3.zero,Time.deltaTime);//计算此帧的速度
					// The y velocity is subtracted, so a positive Velocity.y moves the content
					// down.
					ScollViewContent.transform.localPosition+=new Vector3(0,-Velocity.y,0);//根据此帧速度y计算content要相应移动的距离
					// Coasting stops early once the content passes either bound by more than
					// mDecelerate, which hands control to the spring-back branch.
					if (ScollViewContent.transform.localPosition.y+mDecelerate<ScrollMinY||ScollViewContent.transform.localPosition.y-mDecelerate>ScrollMaxY)
						mIsScrolling=false;
				}
				else
					mIsScrolling=false;//惯性滚动完全结束
				
			}
			else//已经不在滚动
			{
				float ve=Mathf.Abs(Velocity.y);//取速度的绝对值
				
				//因为这算法可能会出现幅度太小的弹簧效果，当处以一个小于一的时候，取一个大点的值
				ve=ve<1?Elasticity/2.0f:ve>Elasticity?Elasticity:ve;//做一个范围判定	
				
				//计算回弹动画
				if (ScollViewContent.transform.localPosition.y<ScrollMinY)
					ScollViewContent.transform.localPosition=Vector3.Lerp(ScollViewContent.transform.localPosition,new Vector3(0,ScrollMinY,0),Time.deltaTime*ve);//产生一个y轴下边界的弹簧效果
				else if (ScollViewContent.transform.localPosition.y>ScrollMaxY)
					ScollViewContent.transform.localPosition=Vector3.Lerp(ScollViewContent.transform.localPosition,new Vector3(0,ScrollMaxY,0),Time.deltaTime*ve);//产生一个y轴上边界的弹簧效果
				else	
					mPressTime=0;
			}
			
		}
	}
}
