using System.Collections.Generic;
using UnityEngine;

public class FirePool : MonoBehaviour
{

	[SerializeField]
	/// <summary>En esta variable deberemos de colocar el prefab que queremos añadir a la piscina.</summary>
	GameObject prefab;

    
	/// <summary>instancia del patron singleton</summary>
	static FirePool _singleton;
	public static FirePool Instance
	{
		get
		{
			if (_singleton == null)
			{
				_singleton = new FirePool();
			}
			return _singleton;
		}
	}
    
	Dictionary <GameObject , Fire> dictionaryObject;

	/// <summary>
	/// Awake sets the singleton and builds three instances before any caller asks for one.
	/// </summary>
	void Awake() {
		_singleton = this;
		// The dictionary must exist before CreatePool, which adds to it.
		this.dictionaryObject = new Dictionary<GameObject, Fire>();
		this.CreatePool();
	}

	
	/// <summary>
	/// Crea e inicializa nuestra piscina de objetos, con el numero de componente
	/// que queremos, estos componentes cuando instanciamos esta piscina deben
	/// de estar desactivados
	/// </summary>
	/// <param name="x">numero de componentes que queremos tener en el pool</param>
	public void CreatePool(int x = 3)
	{
		// Every instance starts inactive and parented under the pool, since inactive means free
		// for GetObject.
		for (int i = 0; i < x; i++)          
		{
			GameObject gameObject = GameObject.Instantiate(prefab, Vector3.zero, Quaternion.identity);
			gameObject.SetActive(false);
			gameObject.transform.SetParent(this.transform);
			// Each Instantiate yields a new object, so Add never meets a duplicate key.
			this.dictionaryObject.Add(gameObject, gameObject.GetComponent<Fire>());
		}
	}

	/// <summary>
	/// Se usa para resetear el juego:
	/// 1- Desactivar el objeto que recibimos en el parametro
	/// </summary>
	/// <param name="go">el objeto que queremos desactivar</param>
	public void DeactiveGameobject(GameObject go) {
		// Throws KeyNotFoundException when go was not created by this pool.
		this.dictionaryObject[go].gameObject.SetActive(false);
	}

	
	public Fire GetObject() {
		// The first inactive entry is switched on and handed out.
		foreach (var dictionaryPairKeyValue in this.dictionaryObject)
		{
			//comprobamos si el intem esta activo
			if (!dictionaryPairKeyValue.Key.activeSelf)
			{
				dictionaryPairKeyValue.Key.SetActive(true);
				return dictionaryPairKeyValue.Value;
			}
		}

		// With no free entry the pool grows by one; this new object is handed out active, as a free one is.
		GameObject gameObject = GameObject.Instantiate(prefab, Vector3.zero, Quaternion.identity);
		//lo activamos
		gameObject.SetActive(true);
		gameObject.transform.SetParent(this.transform);
		Fire item = gameObject.GetComponent<Fire>();
		//y lo añadimos al diccionario
		this.dictionaryObject.Add(gameObject, item);
		return item;
	}
	/// <summary>
	/// Destruye todo el pool de objectos
	/// </summary>
	public void DestroyPool()
    {
		// Destroy takes effect at frame end; Clear empties the dictionary so later requests
		// instantiate afresh.
		foreach (var dictionaryPairKeyValue in this.dictionaryObject)
		{
			GameObject.Destroy(dictionaryPairKeyValue.Key);
		}
		this.dictionaryObject.Clear();
	}

	/// <summary>
	/// Reinicia el pool y utilizado para reiniciar el juego entero
	/// </summary>
	public void RestartPool()
	{
		//iteramos por todos los componentes del pool
		foreach (var item in this.dictionaryObject)
		{
			//y los desactivamos
			item.Key.SetActive(false);
		}
	}
}
