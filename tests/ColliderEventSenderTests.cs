/*
 * Checks that a collider event sender raises its event only for bodies on layers in its mask: once
 * for a single sender, and on every hit for a reusable one. The three boxes sit 10 units apart so
 * that each body meets only its own box.
 */
using UnityEngine;
using UnityEngine.Events;
using Xunit;
using EventType = ColliderEventSender.ColliderEventType;

public class ColliderEventSenderTests : TestBase
{
    [Fact]
    public void SenderFiresForMaskedLayersOnceOrOnEveryHit()
    {
        (EventType type, int layer)[] cases = { (EventType.single, 8), (EventType.reusable, 8), (EventType.reusable, 4) };
        int[] hits = new int[cases.Length];
        Rigidbody[] bodies = new Rigidbody[cases.Length];
        for (int i = 0; i < cases.Length; i++)
        {
            GameObject box = new GameObject("box");
            box.transform.position = new Vector3(i * 10, 0, 0);
            box.AddComponent<BoxCollider>();
            ColliderEventSender sender = box.AddComponent<ColliderEventSender>();
            sender.eventType = cases[i].type;
            sender.collisionMask = 1 << 8;
            sender.collisionEvent = new UnityEvent();
            // k copies the loop index so that each listener counts into its own slot instead of
            // reading the shared i, which ends at 3.
            int k = i;
            sender.collisionEvent.AddListener(() => hits[k]++);

            GameObject body = new GameObject("body") { layer = cases[i].layer };
            body.transform.localScale = Vector3.one * 0.5f;
            body.AddComponent<BoxCollider>();
            bodies[i] = body.AddComponent<Rigidbody>();
        }

        // Each body falls into its box twice.
        for (int drop = 0; drop < 2; drop++)
        {
            for (int i = 0; i < cases.Length; i++)
            {
                // Resetting the position to 0.8 above the box and the velocity to zero makes the
                // second fall repeat the first.
                bodies[i].transform.position = new Vector3(i * 10, 0.8f, 0);
                bodies[i].velocity = new Vector3();
            }
            EngineHost.Frames(20);
        }
        // Expected counts: single on layer 8 is 1 despite two falls, reusable on layer 8 is 2, and
        // layer 4 is 0.
        Assert.Equal(new[] { 1, 2, 0 }, hits);
    }
}
