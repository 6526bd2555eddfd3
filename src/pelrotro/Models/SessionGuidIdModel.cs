/*
 * Body for userDocRead and bookSlot: a document or slot id plus the session.
 */
namespace pelrotro.Models;

public class SessionGuidIdModel
{
    public int Id { get; set; }
    public string SessionGuid { get; set; }
}
