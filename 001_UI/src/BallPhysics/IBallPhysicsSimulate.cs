/*
 * Contract for a ball simulator. Init sets the radius, mass, start position and an optional
 * physics scene. AddVelocity and Simulate return lists of results over a span that defaults to 4,
 * and SetSimulation loads such a list. OnFixedUpdate yields one result per physics step, with
 * Start and Stop controlling the run.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BallPhysics
{
    public interface IBallPhysicsSimulate
    {
        float                       CurrentTime         { get; set; }
        bool                        IsStarted           { get; }
        Vector3                     StartingPosition    { get; }
        Vector3                     Position            { get; set; }
        Quaternion                  Rotation            { get; set; }
        List<BallPhysicsSimulateResult> CurrentSimulation   { get; }

        void    Init(float radius, float mass, Vector3 startingPosition, PhysicsScene? physicsScene = null);
        List<BallPhysicsSimulateResult>   AddVelocity(Vector3 directionAndSpeed, float simulationTime = 4);
        List<BallPhysicsSimulateResult>   Simulate(float simulationTime = 4, bool storeValues = false, bool restoreValues = false);
        void    SetSimulation(List<BallPhysicsSimulateResult> simulationData);
        BallPhysicsSimulateResult   OnFixedUpdate();
        void    Reset();
        void    Stop();
        void    Start();
    }
}
