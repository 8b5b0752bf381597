/// <summary>
/// Boss 4's dart: a fireball's flight, handed out by DartsPool.
/// </summary>
public class Darts : Fire {

	protected override void BackToPool () {
		DartsPool.Instance.DeactiveGameobject (gameObject);
	}
}
