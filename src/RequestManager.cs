using System.Collections.Generic;
using UnityEngine;

/// <summary> Gestion des Requests </summary>
[DisallowMultipleComponent]
public class RequestManager : MonoBehaviour
{
    #region Settings
    [Header("Requests")]
    [SerializeField]
    private RequestModel[] requestModels;

    [Header("Request Settings")]
    [SerializeField]
    [Min(0)]
    private int requestLimit = 3;
    [SerializeField]
    [Min(0)]
    private Vector2 requestInterval = new Vector2(1, 20);

    // Variables
    private List<Request> requests = new List<Request>();
    private float currentInterval;
    private float timer;
    #endregion

    /// <summary> Initialisation des parametres </summary>
    private void Start()
    {
        // Init
        currentInterval = Random.Range(requestInterval.x, requestInterval.y);
    }

    /// <summary> Execute une requete tous les x secondes </summary>
    private void Update()
    {
        // Limité
        if (requests.Count >= requestLimit)
        {
            return;
        }

        // Timer
        timer += Time.deltaTime;

        // Ajoute une requete tous les x secondes
        if (timer >= currentInterval)
        {
            timer = 0;
            // Random.Range on floats is inclusive of both ends, so with the default, waits range 1
            // to 20 seconds.
            currentInterval = Random.Range(requestInterval.x, requestInterval.y);

            // requestModels must not be empty or the index lookup throws.
            int index = Random.Range(0, requestModels.Length);
            AddRequest(requestModels[index]);
        }
    }

    /// <summary> Complete une request correspondante </summary>
    public bool CompleteRequest(VegetableType vegetableType)
    {
        // Only the oldest matching request is completed; duplicates of the same vegetable stay
        // queued.
        foreach (var request in requests)
        {
            // Checker si le model correspond a la request
            if (request.VegetableType == vegetableType)
            {
                ValidateRequest(request);
                // Returning right away avoids modifying the list while iterating it.
                return true;
            }
        }

        // Pas de request correspondante
        return false;
    }

    /// <summary> Ajoute une requete </summary>
    private void AddRequest(RequestModel model)
    {
        Request newRequest = new Request(model);
        requests.Add(newRequest);
    }

    /// <summary> Valide une requete </summary>
    private void ValidateRequest(Request request)
    {
        // Removing a request lets Update resume counting toward the next one.
        requests.Remove(request);

        Debug.Log("Request Completed !!");
    }
}
