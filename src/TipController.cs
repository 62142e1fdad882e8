/*
 * Shows a random tip from the tip master on Start. When autoChangeTimer is nonzero, it picks
 * another tip each time more than that many seconds have passed.
 */
using UnityEngine;
using UnityEngine.UI;

public class TipController : MonoBehaviour {
	public Text title;
	public Text body;
	public float autoChangeTimer;

	private float timeDuration;

	private void Start() {
		this.Change();
	}

	private void Update() {
		if ( this.autoChangeTimer != 0f ) {
			this.timeDuration += Time.deltaTime;
			if ( this.timeDuration > this.autoChangeTimer ) {
				this.Change();
				this.timeDuration = 0f;
			}
		}
	}

	private void Initialize( TipData tip ) {
		// A null tip or an unassigned Text leaves the current text as it is.
		if ( tip != null ) {
			if ( this.title != null ) {
				this.title.text = tip.tips_title;
			}
			if ( this.body != null ) {
				this.body.text = tip.tips_body;
			}
		}
	}

	public void Change() {
		TipData tip = DataTableBase< TipMaster, TipData >.Instance.Random();
		this.Initialize( tip );
	}
}
