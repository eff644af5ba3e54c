using UnityEngine;
using System.Collections;
/// <summary>
/// The mummy's camel, carrying the jar: goToCharacter walks it to m_characterPosition, where the
/// mummy drinks; goHome walks it back to where it stood at Start.
/// </summary>
public class camelScript : MonoBehaviour {
	
	private enum CamelState{ WAIT, GO_TO_CHARACTER, GO_HOME};
	
	public Vector3 m_characterPosition;
	
	// Units per second.
	public float speed = 2f;
	
	private mummyScript m_MummyScript;
	
	private Vector3 startPosition;
	private Vector3 targetPosition;
	
	private CamelState camelState;

	private void Start () {
		startPosition = transform.position;
		camelState = CamelState.WAIT;
	}
	
	public void setParent(mummyScript mummy) {
		m_MummyScript = mummy;
	}
	
	public void goToCharacter() {
		walk(m_characterPosition, CamelState.GO_TO_CHARACTER);
	}
	
	public void goHome() {
		walk(startPosition, CamelState.GO_HOME);
	}
	
	private void walk(Vector3 target, CamelState state) {
		targetPosition = target;
		camelState = state;
		
		animation.CrossFade("walk");
		animation.wrapMode = WrapMode.Loop;
	}
	
	private void Update () {
		if(camelState == CamelState.WAIT) {
			return;
		}
		
		transform.position = Vector3.MoveTowards(transform.position, targetPosition, speed*Time.deltaTime);
		
		if((targetPosition - transform.position).magnitude == 0) {
			animation.CrossFade("stay");
			
			if(camelState == CamelState.GO_TO_CHARACTER) {
				m_MummyScript.drink();
			}
			camelState = CamelState.WAIT;
		}
	}
}
