// A list of categories: each element (a BaseFolderItem) shows one category and holds the list of its elements
public class CategorizedListBase<C, E> : ItemCollection<C>
{
}
