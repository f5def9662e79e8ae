/*
 * Shows the minesweeper result for a won or a failed game by counting each score row up from 0
 * with iTween value tweens, one row after another. Tapping Background during the count jumps every
 * row to its final value. OnCountUped then plays the double-point reveal if the controller had
 * DoublePoint set. The ResultRoom button goes straight back to the room when there are no points;
 * otherwise it first plays a reward-star animation and goes back once the point background has
 * shrunk away.
 */
using UnityEngine;

public class GUIMineSweeperResultPanel : GUIPanel
{
	public	exSpriteFont	BlockOpen;
	public	exSpriteFont	Flag;
	public	exSpriteFont	FlagWrong;
	public	exSpriteFont	BlockCount;
	public	exSpriteFont	MineCount;
	public	exSpriteFont	Bonus;
	public	exSpriteFont	Total;
	public	exSpriteFont	Point;
	public	exSprite		PointBackground;
	public	MineSweeperController	MineSweeperController;
    public  GameObject              DoublePoint;

    /// <summary>
    /// Built by each Show method to finish that result's count at once; a Background tap calls it.
    /// </summary>
    private	System.Action	CountUp = null;

	/// <summary>
	/// Guards AnimateResult so the reward animation plays only once per result.
	/// </summary>
	private	bool	mIssuedResult = false;
	public	int		mPoint = 0;
	private	bool	mDoublePoint = false;
	/// <summary>
	/// True once the count has finished or been skipped, so CountUp does nothing after that.
	/// </summary>
	private	bool	mCountCuted = false;

	private void	Initializ()
	{
		// Reactivates the whole panel before the labels are reset; each Show method then hides the
		// rows its result does not use.
		this.gameObject.SetActiveRecursively( true );
		this.mIssuedResult = false;
	    this.BlockOpen.text = "0";
	    this.Flag.text = "0";
		this.FlagWrong.text = "0";
		this.BlockCount.text = "0";
	    this.MineCount.text = "0";
	    this.Bonus.text = "0";
	    this.Total.text = "0";
	    this.Point.text = "0";
		this.mPoint = 0;
        this.DoublePoint.gameObject.SetActiveRecursively( false );
		if( this.MineSweeperController.DoublePoint )
		{
			this.mDoublePoint = true;
		}
		else
		{
			this.mDoublePoint = false;
		}
		this.mCountCuted = false;
	}

	private void	OnButtonClick( string buttonName )
	{
		if( buttonName == "ResultStart" )
		{
			this.MineSweeperController.ResetGame();
		}
		else if( buttonName == "ResultRoom" )
		{
			this.MineSweeperController.Back( true );
		}
		else if( buttonName == "Close" )
		{
			this.gameObject.SetActiveRecursively( false );
		}
	}

	public override void	OnButtonPressed( Transform iTransform )
	{
		if( iTransform.name == "ResultRoom" )
		{
			// With no points there is nothing to animate, so the room opens at once.
			if( this.mPoint > 0 )
			{
				if( this.mIssuedResult == true )
				{
					return;
				}
				AnimateResult();
			}
			else
			{
				this.MineSweeperController.Back( true );
			}
		}
		else if( iTransform.name == "Background" )	// カウントアップ中
		{
			this.CountUp();
		}
	}

	private void	AnimateResult()
	{
		Debug.Log( "animate" );
		this.mIssuedResult = true;
    
		// The star spawns at the Point label's grandparent, one unit toward the camera.
		GameObject star = ( GameObject )Instantiate( Resources.Load( "Prefab/RewardStar" ), this.Point.transform.parent.parent.position + Vector3.back, Quaternion.identity );
		star.GetComponent< RewardStar >().Score.text = this.mPoint.ToString();
		star.GetComponent< RewardStar >().AnimationStart();
    
		// Shrinks the point background's width to 0 over 0.5 s, then calls AnimateResultFinish,
		// which goes back to the room.
		iTween.ScaleTo( this.PointBackground.gameObject, iTween.Hash( "scale", new Vector3( 0, 1, 1 ),
										"time", 0.5f,
										"oncompletetarget", this.gameObject,
										"oncomplete", "AnimateResultFinish" ) );
	}

	public void	AnimateResultFinish()
	{
		this.MineSweeperController.Back( true );
	}

	public void ShowMineSweeperVictory( int blockOpen, int blockCount, int mineCount, int bonus, int point, bool doublePoint )
	{
		this.Initializ();

	    this.Flag.transform.parent.gameObject.SetActiveRecursively( false );
		this.FlagWrong.transform.parent.gameObject.SetActiveRecursively( false );

        float time = 1.0f;
        float delay = 0.5f;

		// Rows start 0.5 s apart and each takes 1 s: block open runs 0-1 s, block count 0.5-1.5 s,
		// mine count 1-2 s and bonus 1.5-2.5 s.
		iTween.ValueTo( base.gameObject, iTween.Hash( "onupdate", "UpdateBlockOpen", "from", 0, "to", blockOpen, "time", time ) );
		iTween.ValueTo( base.gameObject, iTween.Hash( "onupdate", "UpdateBlockCount", "from", 0, "to", blockCount, "time", time, "delay", delay ) );
		iTween.ValueTo( base.gameObject, iTween.Hash( "onupdate", "UpdateMineCount", "from", 0, "to", mineCount, "time", time, "delay", delay * 2.0f ) );
		iTween.ValueTo( base.gameObject, iTween.Hash( "onupdate", "UpdateBonus", "from", 0, "to", bonus, "time", time, "delay", delay * 3.0f ) );
		// Total and Point run for 4 - 1.5 = 2.5 s from the start, so they finish together with the
		// bonus row.
		iTween.ValueTo( base.gameObject, iTween.Hash( "onupdate", "UpdateTotal", "from", 0, "to", blockOpen + blockCount + mineCount + bonus, "time", time * 4.0f - delay * 3.0f ) );
		// With double points only half is counted here, so 301 counts to 150 by integer division;
		// OnCountUped receives the full point through oncompleteparams and shows it later.
		iTween.ValueTo( base.gameObject, iTween.Hash( "onupdate", "UpdatePoint", "from", 0, "to", point / ( this.mDoublePoint == true ? 2 : 1 ), "time", time * 4.0f - delay * 3.0f, "oncomplete", "OnCountUped", "oncompleteparams", point  )  );

		this.mPoint = point;

        this.CountUp = delegate()
        {
            if( this.mCountCuted == false )
            {
                // Stops the count tweens on this object, writes the final values and runs the same
                // completion step as a finished count.
                iTween.Stop( base.gameObject );
                this.UpdateBlockOpen( blockOpen );
                this.UpdateBlockCount( blockCount );
                this.UpdateMineCount( mineCount );
                this.UpdateBonus( bonus );
                this.UpdateTotal( blockOpen + blockCount + mineCount + bonus );
                this.UpdatePoint( point / ( this.mDoublePoint == true ? 2 : 1 ) );
				this.OnCountUped( point  );
			}
        };
	}

	/// <summary>
	/// Runs once per result, from either the Point tween or CountUp. With double points the badge
	/// appears after 0.5 s while scaling down from 5x; after 1 s the Point label jumps from half to
	/// the full value and gets a punch-scale.
	/// </summary>
	private void OnCountUped( int point )
	{
		if( this.mDoublePoint )
		{
			this.Invoke( "OnShowDoublePoint", 0.5f );
			iTween.ScaleFrom( this.DoublePoint.gameObject, iTween.Hash( "scale", Vector3.one * 5.0f, "time", 0.5f ) );
			iTween.ValueTo( base.gameObject, iTween.Hash( "onupdate", "UpdatePoint", "from", point  / 2, "to", point, "time", 0, "delay", 1 )  );
			iTween.PunchScale( this.Point.gameObject, iTween.Hash( "amount", Vector3.one * 2.0f, "time", 1, "delay", 1 ) );
		}
		this.mCountCuted = true;
	}

	private void OnShowDoublePoint()
	{
		this.DoublePoint.gameObject.SetActiveRecursively( true );
	}

    public void ShowMineSweeperFailed( int blockOpen, int flag, int flagWrong, int point )
	{
		this.Initializ();

        this.BlockCount.transform.parent.gameObject.SetActiveRecursively( false );
        this.MineCount.transform.parent.gameObject.SetActiveRecursively( false );
        this.Bonus.transform.parent.gameObject.SetActiveRecursively( false );

        float time = 1.0f;
        float delay = 0.5f;

		iTween.ValueTo( base.gameObject, iTween.Hash( "onupdate", "UpdateBlockOpen", "from", 0, "to", blockOpen, "time", time ) );
		iTween.ValueTo( base.gameObject, iTween.Hash( "onupdate", "UpdateFlag", "from", 0, "to", flag, "time", time, "delay", delay ) );
        iTween.ValueTo( base.gameObject, iTween.Hash( "onupdate", "UpdateFlagWrong", "from", 0, "to", flagWrong, "time", time, "delay", delay * 2.0f ) );
        // Only three rows here, so Total and Point run 3 - 1 = 2 s and end together with the
        // wrong-flag row.
        iTween.ValueTo( base.gameObject, iTween.Hash( "onupdate", "UpdateTotal", "from", 0, "to", blockOpen + flag + flagWrong, "time", time * 3.0f - delay * 2.0f ) );
        iTween.ValueTo( base.gameObject, iTween.Hash( "onupdate", "UpdatePoint", "from", 0, "to", point / ( this.mDoublePoint == true ? 2 : 1 ), "time", time * 3.0f - delay * 2.0f, "oncomplete", "OnCountUped", "oncompleteparams", point )  );

		this.mPoint = point;
        this.CountUp = delegate()
        {
            if( this.mCountCuted == false )
            {
                iTween.Stop( base.gameObject );
                this.UpdateBlockOpen( blockOpen );
                this.UpdateFlag( flag );
                this.UpdateFlagWrong( flagWrong );
                this.UpdateTotal( blockOpen + flag + flagWrong );
                this.UpdatePoint( point / ( this.mDoublePoint == true ? 2 : 1 ) );
				this.OnCountUped( point  );
			}
        };
	}

    /// <summary>
    /// The Update methods are named in onupdate strings, so renaming one breaks its tween.
    /// </summary>
    private void UpdateBlockOpen( int value )
    {
        this.UpdateText( this.BlockOpen, value );
    }

	private void UpdateFlag( int value )
	{
		this.UpdateText( this.Flag, value );
	}

	private void UpdateFlagWrong( int value )
	{
		this.UpdateText( this.FlagWrong, value );
	}

    private void UpdateBlockCount( int value )
    {
        this.UpdateText( this.BlockCount, value );
    }

    private void UpdateMineCount( int value )
    {
        this.UpdateText( this.MineCount, value );
    }

    private void UpdateBonus( int value )
    {
        this.UpdateText( this.Bonus, value );
    }

    private void UpdateTotal( int value )
    {
        this.UpdateText( this.Total, value );
    }

    private void UpdatePoint( int value )
    {
        this.UpdateText( this.Point, value );
    }

    private void UpdateText( exSpriteFont sprite, int value )
    {
        sprite.text = value.ToString();
    }

	public override void	OnEscape()
	{
	}
}
