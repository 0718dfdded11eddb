/*
 * A group of connected pieces of one type, as Grassfire finds it: the type, how many, and their indexes.
 */
using System.Collections.Generic;

public class Blob
{
    public int type;
    public int size;
    public List<int> indeces;
}
