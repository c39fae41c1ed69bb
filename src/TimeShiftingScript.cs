using UnityEngine;

/// <summary>
/// Records tracked objects and Life, Bonus and Score into a ring buffer of NbData samples, then
/// replays it backwards while the return key is held.
/// </summary>
public class TimeShiftingScript : MonoBehaviour {
	//Code permettant de revenir à des positions déjà occupés mais d'une durée de temps de 5s environ
	public int SpeedReturn = 1; //Rapidité du retour dans le temps
	public float AvailableTime = 5; //temps disponible en secondes
	private float time; //indéterminateur de l'inscription de la position
	private int NbData; //Nombre de positions que peut enregistrer la séquence
	private int DataDispo;
	private int DataRecup;
	public string KeyUseForReturn;
	
	//Recuillière les informations à utiliser pour le retour dans le temps
	//Position de l'objet
	//Vélocité de l'objet
	//Valeurs de vie, de bonus, de score
	
	public bool UseTag; //Pour choisir entre les objets associés à un tag
	public string TagUsed; //et tous les obtets du jeu
	public GameObject[] ItemList; //Liste des objets dont on va utiliser les informations. (S'ils ne sont pas associés à un tag)
	public int ObjectNumbers; //Nombre d'objet dont on va mesurer le retour en arrière
	
	private bool IsReturnInTime = false;
	public static float TimeUsable;
	public static float TimeUsed;
	private Vector3[,,] ObjectPosVel; //n'enregistre les positions et vélocité que de certains objets seulement.
	private Quaternion[,] ObjectRotation; //n'enregistre les rotations que de certains objets seulement
	private bool[,,] ObjectKinematicActive; //n'enregistre les kinematic et active que de certains objets seulement
	private int[,] LifeBonusScore;
	
	public static int Life = 100;
	public static int Bonus = 0;
	public static int Score = 0;
	
	void Start () {
		time = 0;
		// One sample every 0.025 s gives 40 samples per second, so 5 seconds gives 200 slots.
		NbData = (int)(AvailableTime*40); //AvailableTime/RepeatRate
		if (UseTag)
			ItemList = GameObject.FindGameObjectsWithTag(TagUsed); //Remplissage de ItemList avec les objets utiles
		
		// The arrays below are sized from this count, so ItemList must be filled before this line.
		ObjectNumbers = ItemList.Length;
		
		ObjectPosVel = new Vector3[ObjectNumbers, NbData, 2]; //2 pour Position et Vélocité, qui seront distinguées à l'intereieur des autres passages
		ObjectRotation = new Quaternion[ObjectNumbers, NbData];
		ObjectKinematicActive = new bool[ObjectNumbers, NbData, 2];
		LifeBonusScore = new int[NbData, 3];
		
		DataDispo = 0;
		DataRecup = 0;
		Life = 100;
		Bonus = 0;
		Score = 0;
	}
	
	void Update () {
		if (Input.GetKeyDown(KeyUseForReturn))
			GoReturns();
		if (Input.GetKeyUp(KeyUseForReturn))
			StopReturns();
		// Each sample is 0.025 s of play. For example, 120 unreplayed samples show as 3.0 seconds.
		TimeUsable = Mathf.Round(0.025f * (DataDispo - DataRecup) * 10)/ 10; //Définit le temps totalement inscrit (par valeurs de 10eme)
		TimeUsed = Mathf.Round(0.025f * DataRecup *10)/10; //Et le temps dont on a bénéficié (par valeurs de 10eme)
	}
	
	void TimeShifting () {
		if (!IsReturnInTime)
			SaveState();
		else if (IsReturnInTime)
		{
			// Each tick rewinds SpeedReturn samples. A value of 2 replays at twice the recording
			// speed.
			for (int i = 0; i < SpeedReturn; i++)
				ApplyState();
		}
	}
	
	void SaveState () { //Inscrit la position dans les vector en fonction des time et object number
		// DataDispo counts the filled slots and stops at NbData. The time field is the write index
		// and wraps to 0.
		DataDispo++;
		if (DataDispo >= NbData)
			DataDispo = NbData;
		if (time < NbData-1)
			time += 1;
		else
			time = 0;
		
		for (int i = 0; i < ObjectNumbers; i++)
		{
			ObjectPosVel[i, (int)time, 0] = ItemList[i].transform.position;
			ObjectRotation[i, (int)time] = ItemList[i].transform.rotation;
			ObjectKinematicActive[i, (int)time, 1] = ItemList[i].activeSelf;
			if (ItemList[i].rigidbody)
			{
				ObjectPosVel[i, (int)time, 1] = ItemList[i].rigidbody.velocity;
				ObjectKinematicActive[i, (int)time, 0] = ItemList[i].rigidbody.isKinematic;
			}
			else
			{
				ObjectPosVel[i, (int)time, 1] = Vector3.zero;
				// An object without a rigidbody is recorded as kinematic with zero velocity, so
				// StopReturns leaves it unmoved.
				ObjectKinematicActive[i, (int)time, 0] = true;
			}
		}
		LifeBonusScore[(int)time, 0] = Life;
		LifeBonusScore[(int)time, 1] = Bonus;
		LifeBonusScore[(int)time, 2] = Score;
	}
	
	void GoReturns () { //Permet d'inscrire la lecture, et désactive les controles du joueurs
		// The rewind does not start when exactly one unreplayed sample remains.
		if (DataDispo-DataRecup != 1)
		{
			DataRecup = 0;
			IsReturnInTime = true;
			for (int i = 0; i < ObjectNumbers; i++)
			{
				if (ItemList[i].GetComponent<CharacterController>())
					ItemList[i].GetComponent<CharacterController>().enabled = false; //pc controller desactivé dans la chronologie inverse
				if (ItemList[i].rigidbody)
					ItemList[i].rigidbody.isKinematic = true; //Désactive le mouvement par gravité des objets en cours de retour + pour que les modification du temps soient bien prises en compte
			}
		}
	}
	
	void ApplyState () { //Applique les informations des vectors de bas en haut aux objets
		// Stops one sample short of DataDispo, so the oldest stored sample is never replayed.
		if (DataRecup < DataDispo-1)
		{
			DataRecup++;
			if (time > 0)
				time -= 1;
			else
				time = NbData-1;
			for (int i = 0; i < ObjectNumbers; i++)
			{
				ItemList[i].transform.position = ObjectPosVel[i, (int)time, 0];
				ItemList[i].transform.rotation = ObjectRotation[i, (int)time];
				ItemList[i].SetActive(ObjectKinematicActive[i, (int)time, 1]);
			}
			Life = LifeBonusScore[(int)time, 0];
			Bonus = LifeBonusScore[(int)time, 1];
			Score = LifeBonusScore[(int)time, 2];
		}
		
	}
	
	void StopReturns () { //Arrête la lecture inverse, et restore les capacités du joueur, et la vélocité
		// Replayed samples are dropped from the count. Recording resumes from the current index
		// and overwrites them.
		DataDispo -= DataRecup;
		DataRecup = 0;
		IsReturnInTime = false;
		for (int i = 0; i < ObjectNumbers; i++)
		{
			if (ItemList[i].GetComponent<CharacterController>())
				ItemList[i].GetComponent<CharacterController>().enabled = true;
			if (ItemList[i].rigidbody)
			{
				// Restores the kinematic flag and velocity saved in the slot where the rewind
				// stopped.
				ItemList[i].rigidbody.isKinematic = ObjectKinematicActive[i, (int)time, 0];
				if (!ObjectKinematicActive[i, (int)time, 0])
					ItemList[i].rigidbody.velocity = ObjectPosVel[i, (int)time, 1];
			}
		}
	}
	
	//IsKinematic ET active en même temps !!! Pour pouvoir gérer la réapparition ou le retrait d'objets du jeu en fonction du sens du temps
	
	void Main () {
		// The 0.025 s repeat rate must match the 40 used for NbData and the 0.025 factor in
		// Update.
		InvokeRepeating ("TimeShifting", 0.05f, 0.025f);
	}
}
