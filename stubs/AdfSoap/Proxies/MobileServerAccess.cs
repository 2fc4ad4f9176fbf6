// Part of the stand-in for the GIS server's SOAP end points: the server's mobile end point (stubs/MobileServer)
// filters and draws the same stored features with the same where clauses, shapes and coordinate systems.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("MobileServer")]
