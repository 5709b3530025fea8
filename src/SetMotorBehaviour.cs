/*
 * Replaces the PlayerController's character motor with a kart motor in Start and calls the motor's
 * update each LateUpdate. The kart builds speed from vertical input and steers a heading vector
 * with horizontal input. While a turn is held, it tilts its model and drops prefabs. On a
 * collision it reverses for half a second before resuming its old heading. The resulting velocity
 * is handed to PlayerController.move on every control frame.
 */
using UnityEngine;

public class SetMotorBehaviour : MonoBehaviour {
	PlayerController.CharacterMotor motor;
	PlayerController pc;

	void Start(){
		pc = GetComponent<PlayerController>();
		motor = new KartMotor(pc);
		pc.characterMotor = motor;
	}


	void LateUpdate(){
		motor.update();
	}


	public class KartMotor : PlayerController.CharacterMotor{
		Vector3 direction = -Vector3.right;

		//parameters
		float accelleration = 2f;
		float brake = 4f;
		float maxSpeed = 10f;
		float turnSpeed = 150f;

		//variables
		Vector3 modelDirection;
		float speed = 0f;
		float turnTime = 0f;
		float turnSign = 0f;
		Vector3 bounceDirection;
		float bounceTime = 0f;
		float lastDrop = 0f;

		Transform root;
		Transform model;
		/// <summary>
		/// Filled from model children named "0" to "3". Transform.Find returns null for any child
		/// that is missing.
		/// </summary>
		Transform[] dropPoints = new Transform[4];

		GameObject dropPrefab;

		public KartMotor(PlayerController pc){
			// The heading starts along negative X, so the look direction passed here is -1.
			pc.setLookDirection(direction.x);
			dropPrefab = (GameObject)Resources.Load("Sgumme");

			playerController = pc;

			// A root 0.25 units above the player holds the instantiated "Motor" model, so it can
			// be scaled separately from the player.
			root = new GameObject("motorRoot").transform;
			root.parent = playerController.myTransform;
			root.localPosition = Vector3.up * 0.25f;
			root.localRotation = Quaternion.identity;

			GameObject m = (GameObject)GameObject.Instantiate(Resources.Load("Motor"));
			m.transform.parent = root;
			m.transform.localPosition = Vector3.zero;
			model = m.transform;

			for(int i=0; i<4; i++){
				dropPoints[i] = model.Find(i.ToString());
			}
		}

		public override void handleControls(Vector2 input){
			playerController.stopTime = 0f;

			//accelleration
			if(-input.y > 0){
				speed += -input.y * accelleration * EvilTimer.gameplayTimer.deltaTime;
			}
			else{
				speed += -input.y * brake * EvilTimer.gameplayTimer.deltaTime;
			}
			
			speed = Mathf.Clamp(speed, 0f, maxSpeed);

			//turning
			if(speed > 0){
				direction = Quaternion.Euler(0f, -input.x * turnSpeed * EvilTimer.gameplayTimer.deltaTime, 0f) * direction;
			}

			// Turn time builds only while speed is above 1 and horizontal input beyond 0.2 is held
			// to the same side. Reversing the stick or slowing down resets it to zero.
			if( (speed > 1f) && (Mathf.Abs(input.x) > 0.2f) && (turnSign == 0f || turnSign == Mathf.Sign(-input.x)) ){
				turnTime += EvilTimer.gameplayTimer.deltaTime;
				turnSign = Mathf.Sign(-input.x);
			}
			else{
				turnTime = 0f;
				turnSign = 0f;
			}

			//wheelie and drop
			if(turnTime < 0.35f){
				modelDirection = Vector3.MoveTowards(modelDirection, direction, EvilTimer.gameplayTimer.deltaTime * 4f);
			}
			else{
				// The angle is zero until 0.5 seconds of turning and reaches full size at 1.5
				// seconds. With input.x at -1, full size is 45 / 0.75 × sin(1), which is about 60
				// × 0.84, or roughly 50 degrees of model yaw off the heading.
				float angle = Mathf.Clamp01(turnTime - 0.5f) / 0.75f * 45f * Mathf.Sin(-input.x);
				
				modelDirection = Quaternion.Euler(0f, angle, 0f) * direction;

				// At most one batch spawns every 0.07 seconds of gameplay time, each placing one
				// prefab at every drop point.
				if(EvilTimer.gameplayTimer.time - lastDrop > 0.07f){
					lastDrop = EvilTimer.gameplayTimer.time;
					foreach(Transform t in dropPoints){
						SceneManager.Self.addGamePrefab(dropPrefab, t.position, t.rotation * Quaternion.Euler(0f, -90f, 90f) );
					}
				}
			}

			//bounce
			if(bounceTime > 0f){
				turnTime = 0f;
				bounceTime -= EvilTimer.gameplayTimer.deltaTime;
				direction = bounceDirection;
				speed -= EvilTimer.gameplayTimer.deltaTime * brake * 2;
				modelDirection = -bounceDirection;

				if(bounceTime <= 0f){
					direction = modelDirection;
				}
			}

			Vector3 acc = direction * speed;
			playerController.move(acc.x, acc.z, false, true);

			model.forward = modelDirection;
		}

		public override void update(){
			//billboard
			if(playerController.myTransform.localScale.x < 0){
				root.localScale = new Vector3(-1f, 1f, 1f);
			}
			else{
				root.localScale = Vector3.one;
			}
		}

		public override void onCollision(){
			// Speed is set to 4 even during a bounce. Only the new bounce direction and timer wait
			// until the current bounce ends.
			speed = 4f;
			if(bounceTime > 0f){
				return;
			}

			bounceDirection = -direction;
			bounceTime = 0.5f;
		}	
	}
}
