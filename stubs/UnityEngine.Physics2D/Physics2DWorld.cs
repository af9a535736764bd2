// The stand-in's own 2D physics step (no Unity counterpart in the scripts): integrates the bodies, then
// finds overlapping colliders and sends OnTriggerEnter2D/Stay2D/Exit2D and OnCollisionEnter2D.
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandIn
{
    public static class Physics2DWorld
    {
        struct Contact { public Collider2D A, B; public Rigidbody2D BodyA, BodyB; public bool Trigger; }

        static Dictionary<long, Contact> s_Contacts = new Dictionary<long, Contact>();

        public static void Reset() => s_Contacts = new Dictionary<long, Contact>();

        public static void Step(float dt)
        {
            if (dt <= 0f) return; // a paused world runs no physics step
            foreach (Rigidbody2D body in Engine.Live<Rigidbody2D>()) body.StandInStep(dt);

            // Colliders that can touch: enabled, on an active object, not on the "NoCollision" layer, with a shape.
            int noCollision = LayerMask.NameToLayer("NoCollision");
            var colliders = new List<(Collider2D c, Rigidbody2D body, Shape2D shape)>();
            foreach (Collider2D c in Engine.Live<Collider2D>())
                if (c.enabled && c.gameObject.layer != noCollision && c.StandInShape(out Shape2D shape))
                    colliders.Add((c, c.attachedRigidbody, shape));

            // Pairs with a body on at least one side (two colliders of one body never touch).
            var now = new Dictionary<long, Contact>();
            var events = new List<(Contact contact, string trigger, bool collisionEnter)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var a = colliders[i]; var b = colliders[j];
                    if ((a.body == null && b.body == null) || a.body == b.body || !a.shape.Overlaps(b.shape)) continue;
                    bool first = a.c.StandInId < b.c.StandInId;
                    var contact = new Contact
                    {
                        A = first ? a.c : b.c, B = first ? b.c : a.c, BodyA = first ? a.body : b.body, BodyB = first ? b.body : a.body,
                        Trigger = a.c.isTrigger || b.c.isTrigger,
                    };
                    long key = ((long)contact.A.StandInId << 32) | (uint)contact.B.StandInId;
                    bool touching = s_Contacts.TryGetValue(key, out Contact before) && before.Trigger == contact.Trigger;
                    now[key] = contact;
                    if (contact.Trigger) events.Add((contact, touching ? "OnTriggerStay2D" : "OnTriggerEnter2D", false));
                    else if (!touching) events.Add((contact, null, true));
                }
            foreach (var pair in s_Contacts)
                if (pair.Value.Trigger && !(now.TryGetValue(pair.Key, out Contact still) && still.Trigger))
                    events.Add((pair.Value, "OnTriggerExit2D", false));
            s_Contacts = now;

            foreach (var e in events)
            {
                if (e.collisionEnter)
                {
                    Send(e.contact.A, e.contact.BodyA, "OnCollisionEnter2D", new Collision2D(e.contact.B, e.contact.BodyB));
                    Send(e.contact.B, e.contact.BodyB, "OnCollisionEnter2D", new Collision2D(e.contact.A, e.contact.BodyA));
                }
                else
                {
                    Send(e.contact.A, e.contact.BodyA, e.trigger, e.contact.B);
                    Send(e.contact.B, e.contact.BodyB, e.trigger, e.contact.A);
                }
            }
        }

        // To the collider's object, and to its body's object when that is another one.
        static void Send(Collider2D self, Rigidbody2D body, string message, object arg)
        {
            if (self == null) return;
            GameObject go = self.gameObject;
            Messages.Send(go, message, arg);
            if (body != null && body.gameObject != go) Messages.Send(body.gameObject, message, arg);
        }
    }
}
